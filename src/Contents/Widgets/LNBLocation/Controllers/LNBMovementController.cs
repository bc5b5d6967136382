using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.LNBLocation.Controllers
{
    /// <summary>
    /// Slides the number line: the posts of the top (space) line and of the bottom (ruler) line
    /// move together, and the line textures scroll with them. Zooming adds a history line (from
    /// index 2 of _lines); going back removes it and restores the previous range.
    /// </summary>
    public class LNBMovementController : MonoBehaviour
    {
        private const float SLIDER_SPEED = 300f;
        private const string ZOOM_TRIGGER = "Zoom";

        [SerializeField] private LNBPoolingController _poolingController;
        [SerializeField] private float _postSpacing = 50f;

        /// <summary>
        /// 0 is the top line, 1 the bottom line, the rest the history of zoomed lines.
        /// </summary>
        public List<LNBSliderController> _lines = new List<LNBSliderController>();

        public LNBPoolingController PoolingController => _poolingController;
        public int CurrentLine { get; set; } = 1;
        public int Direction { get; private set; }
        public bool IsMoving { get; set; }
        public bool MoveAllowed { get; set; } = true;

        /// <summary>
        /// Moves the line by amount (in line units) to the right (direction 1) or to the left
        /// (direction -1).
        /// </summary>
        public void MoveLine(int direction, float amount)
        {
            if (!MoveAllowed || direction == 0) return;
            Direction = direction;
            IsMoving = true;
            float offset = direction * amount;
            for (int i = 0; i < 2 && i < _lines.Count; i++)
            {
                foreach (LinePostController post in _lines[i].LinePosts)
                    post.transform.localPosition += new Vector3(offset, 0, 0);
                if (_lines[i].LineImage != null)
                {
                    Rect uvRect = _lines[i].LineImage.uvRect;
                    uvRect.x -= offset / _postSpacing;
                    _lines[i].LineImage.uvRect = uvRect;
                }
            }
        }

        /// <summary>
        /// Moves with a slider centred on 0: its value gives the direction and the speed.
        /// </summary>
        public void Move(float sliderValue)
        {
            if (sliderValue == 0) return;
            MoveLine(sliderValue > 0 ? 1 : -1, Mathf.Abs(sliderValue) * SLIDER_SPEED * Time.deltaTime);
        }

        public void StartLineAnim()
        {
            for (int i = 0; i < 2 && i < _lines.Count; i++)
            {
                _lines[i].ResetImages();
                if (_lines[i].Animator != null) _lines[i].Animator.SetTrigger(ZOOM_TRIGGER);
            }
        }

        /// <summary>
        /// Shrinks (or grows back) the zoom marks of the older history lines; the newest one,
        /// at index 2, keeps its size.
        /// </summary>
        public void ShrinkZoomMarks(bool shrink)
        {
            for (int i = 3; i < _lines.Count; i++)
                if (_lines[i].ZoomMark != null)
                    StartCoroutine(_lines[i].ShrinkZoomMark(shrink));
        }

        /// <summary>
        /// Goes back one zoom: the newest history line is removed and the previous range comes
        /// back.
        /// </summary>
        public void MovementBackButton()
        {
            if (CurrentLine <= 1 || _lines.Count <= 2) return;
            Destroy(_lines[2].gameObject);
            _lines.RemoveAt(2);
            CurrentLine--;
            if (_lines.Count > 3 && _lines[3].ZoomMark != null)
                StartCoroutine(_lines[3].ShrinkZoomMark(false));
            _poolingController.RestoreLastNumbers();
            _poolingController.ChangeRange(true);
            _poolingController.AddPostToList(true);
        }

        public void ResetValues()
        {
            CurrentLine = 1;
            Direction = 0;
            IsMoving = false;
            for (int i = _lines.Count - 1; i >= 2; i--)
            {
                if (_lines[i] != null) Destroy(_lines[i].gameObject);
                _lines.RemoveAt(i);
            }
            _poolingController.ClearLastNumbers();
        }
    }
}
