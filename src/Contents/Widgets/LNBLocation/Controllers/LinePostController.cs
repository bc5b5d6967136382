/*
 * One numbered post on a number line. SetText stores the post's value and chooses the label format
 * from the current pack; on a line whose residing index is negative, only posts on every fifth
 * interval get a label. While the movement controller reports motion, Update checks whether the
 * post has moved past the line rect's edge in the direction of travel, asks the pooling controller
 * to reposition it and raises OnPostChangePosition. Range marks flag the ends of the real range,
 * and crossing a left-limit trigger toggles a visibility flag that is reported through static
 * events. Update does nothing while _movementController is null, and ManualStart assigns it.
 */
using Contents.AppletControllers.A65;
using TMPro;
using UnityEngine;
using Utils;

namespace Contents.Widgets.LNBLocation.Controllers
{
    public class LinePostController : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI _text;
        [SerializeField] GameObject _rangeMark;
        [SerializeField] LNBPoolingController _poolingController;
        [SerializeField] LNBMovementController _movementController;

        [SerializeField] RectTransform _lineParent;
        /// <summary>
        /// A negative value turns on label thinning and is kept. Otherwise ManualStart replaces it
        /// with the current line.
        /// </summary>
        [SerializeField] int _resindingLine;

        [SerializeField] A65Controller _a65Controller;
        [SerializeField] float _postNumber;
        [SerializeField] RectTransform _rectTransform;
        [SerializeField] LNBSliderController _sliderController;

        private LimitSide _limitSide;
        private bool _isVisible;

        public float PostNumber { get => _postNumber; set => _postNumber = value; }
        public int ResidingLine { get => _resindingLine; }
        public TextMeshProUGUI Text { get => _text; }
        public A65Controller A65Controller { get => _a65Controller; set => _a65Controller = value; }
        public LNBSliderController SliderController { get => _sliderController; }
        public bool HasTutorialMark { get; set; } = false;

        public enum LimitSide
        {
            None,
            Right,
            Left
        }

        public delegate void PostDelegate(LinePostController postController);
        public static event PostDelegate OnPostChangePosition;
        public static event PostDelegate OnPostEnterVisisbleLine;
        public static event PostDelegate OnPostExitsVisisbleLine;

        public void SetText(float value)
        {
            _postNumber = value;
            string postText = "";

            // Integer packs floor the value, so 3.7 shows "3". Exception packs use the pack's
            // decimal count only when the owning line's interval is below 1.
            if (_a65Controller.PackInfos[_a65Controller.CurrentPack].isResultInteger)
            {
                postText = UtilFunctions.NumberToString(Mathf.FloorToInt(_postNumber));
            }
            else if ((_a65Controller.PackInfos[_a65Controller.CurrentPack].specialTrait == A65Controller.SpecialTrait.Exception)
                && (_sliderController.LineInterval < 1))
            {
                postText = UtilFunctions.NumberToString(_postNumber, _a65Controller.PackInfos[_a65Controller.CurrentPack].numbersAfterComa);
            }
            else
            {
                postText = UtilFunctions.NumberToString(_postNumber);
            }

            if (_resindingLine < 0)
            {
                if (_poolingController.IntervalNumber >= 1)
                {
                    // Example: interval 2 labels only the values 0, 10, 20 and so on.
                    if (_postNumber % (_poolingController.IntervalNumber * 5) == 0)
                    {
                        _text.text = postText;
                    }
                    else
                    {
                        _text.text = "";
                    }
                }
                else
                {
                    // The value is divided by the interval and rounded to the pack's decimals,
                    // which absorbs float error. Example with interval 0.1: 1.5 becomes 15, a
                    // multiple of 5, and is labelled; 1.3 becomes 13 and stays blank.
                    var display5value = (_postNumber * (1/_poolingController.IntervalNumber));
                    var displayValueRounded = System.Math.Round(display5value, _a65Controller.PackInfos[_a65Controller.CurrentPack].numbersAfterComa);

                    if (Mathf.Approximately((float)displayValueRounded % 5, 0))
                    {
                        _text.text = postText;
                    }
                    else
                    {
                        _text.text = "";
                    }
                }
            }
            else
            {
                _text.text = postText;
            }
        }

        public void ManualStart()
        {
            _lineParent = transform.parent.parent.GetComponent<RectTransform>();
            _sliderController = _lineParent.GetComponent<LNBSliderController>();
            _movementController = GameObject.Find("MovementController").GetComponent<LNBMovementController>();
            _poolingController = _movementController.PoolingController;
            // Every zoom click then clears this post's visibility flag.
            LNBZoomController.OnZoomClick += ResetVisibility;

            if (_resindingLine >= 0)
            {
                _resindingLine = _movementController.CurrentLine;
            }
        }

        public void RemoveLimitMark()
        {
            // Skips the object toggle when no mark is set.
            if (_limitSide == LimitSide.None)
                return;

            _rangeMark.SetActive(false);
            _limitSide = LimitSide.None;
        }

        public void SetLimitMark()
        {
            // Fraction of the real range at this post's value. Example: start 0, final 10 and
            // value 5 give 0.5.
            var percent = (_postNumber - _poolingController.RealStartingNumber) / (_poolingController.RealFinalNumber - _poolingController.RealStartingNumber);

            if (_movementController.CurrentLine > 1 && _resindingLine > 0)
            {
                if (_postNumber == 0 || percent == 0)
                {
                    _rangeMark.SetActive(true);
                    _limitSide = LimitSide.Left;
                }
                else if (_postNumber == _poolingController.RealFinalNumber)
                {
                    _rangeMark.SetActive(true);
                    _limitSide = LimitSide.Right;
                }
                else
                {
                    RemoveLimitMark();
                }
            }
        }

        void Update()
        {
            if (_movementController == null)
                return;

            if (!_movementController.IsMoving)
                return;

            // The test point is the post's left edge. Once that is outside the rect while moving
            // right on the positive side, the whole post has left. The left check mirrors this
            // with the right edge. The return keeps a post from being repositioned twice in one
            // frame.
            var mask = _lineParent.rect;
            // Verificar se está saindo da área da direita e para onde está indo
            if (!mask.Contains(transform.localPosition + (Vector3.left * _rectTransform.rect.width / 2)) && _movementController.Direction == 1 && transform.localPosition.x > 0)
            {
                _poolingController.ChangePostPosition(this);
                OnPostChangePosition?.Invoke(this);
                return;
            }

            mask = _lineParent.rect;
            // Verificar se está saindo da área da esquerda e para onde está indo
            if (!mask.Contains(transform.localPosition + (Vector3.right * _rectTransform.rect.width / 2)) && _movementController.Direction == -1 && transform.localPosition.x < 0)
            {
                _poolingController.ChangePostPosition(this);
                OnPostChangePosition?.Invoke(this);
            }
        }

        void OnTriggerEnter(Collider other)
        {
            // Each crossing of a left-limit collider flips the flag, so crossings alternate
            // between enter and exit events. Posts on historical lines are ignored.
            if (other.CompareTag("LNB/LeftLimit") && !_sliderController.IsHistorial)
            {
                if (_isVisible)
                {
                    OnPostExitsVisisbleLine?.Invoke(this);
                }
                else
                {
                    OnPostEnterVisisbleLine?.Invoke(this);
                }
                _isVisible = !_isVisible;
            }
        }

        private void ResetVisibility()
        {
            // After a zoom click the next crossing reports as an entry.
            _isVisible = false;
        }
    }
}
