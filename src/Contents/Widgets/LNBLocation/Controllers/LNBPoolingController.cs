using System.Collections.Generic;
using Contents.AppletControllers.A65;
using UnityEngine;

namespace Contents.Widgets.LNBLocation.Controllers
{
    /// <summary>
    /// Numbers the posts of the number line. The posts run from StartingNumber, IntervalNumber
    /// apart; the range to explore (RealStartingNumber to RealFinalNumber, ten intervals) starts
    /// three posts in. Posts leaving the line on one side are moved to the other end with the
    /// next number, so a few posts show an endless line. Each zoom divides the interval by ten.
    /// </summary>
    public class LNBPoolingController : MonoBehaviour
    {
        private const int POSTS_BEFORE_RANGE = 3;
        private const int RANGE_INTERVALS = 10;

        [SerializeField] private LNBMovementController _movementController;
        [SerializeField] private A65Controller _a65Controller;

        private readonly Dictionary<LNBSliderController, Vector3[]> _initialPositions = new Dictionary<LNBSliderController, Vector3[]>();
        private readonly Stack<float[]> _lastNumbers = new Stack<float[]>();
        private readonly List<Vector3[]> _lastSpaceLinePositions = new List<Vector3[]>();

        public float IntervalNumber { get; set; } = 1f;
        public float StartingNumber { get; set; }
        public float RealStartingNumber { get; set; }
        public float RealFinalNumber { get; set; }
        public float FinalNumber => RealFinalNumber + POSTS_BEFORE_RANGE * IntervalNumber;

        /// <summary>
        /// The interval at the deepest zoom: 1 for whole results, 10^-decimals otherwise.
        /// </summary>
        public float MaxIntervalNumber
        {
            get
            {
                if (_a65Controller == null) return 1f;
                A65Controller.PackInfo pack = _a65Controller.PackInfos[_a65Controller.CurrentPack];
                return pack.isResultInteger ? 1f : Mathf.Pow(10, -pack.numbersAfterComa);
            }
        }

        public LNBSliderController TopLine => _movementController._lines[0];
        public LNBSliderController BottomLine => _movementController._lines[1];
        public List<Vector3[]> LastSpaceLinePositions => _lastSpaceLinePositions;

        /// <summary>
        /// Starts the lines and their posts and records where the posts start.
        /// </summary>
        public void ManualStart()
        {
            for (int i = 0; i < 2 && i < _movementController._lines.Count; i++)
            {
                LNBSliderController line = _movementController._lines[i];
                line.ManualStart();
                var positions = new Vector3[line.LinePosts.Count];
                for (int j = 0; j < positions.Length; j++)
                {
                    line.LinePosts[j].ManualStart();
                    positions[j] = line.LinePosts[j].transform.localPosition;
                }
                _initialPositions[line] = positions;
            }
        }

        /// <summary>
        /// Numbers the top line's posts from StartingNumber and marks the ends of the range;
        /// without keepPositions the posts go back to their first places.
        /// </summary>
        public void ChangeRange(bool keepPositions)
        {
            NumberPosts(TopLine, keepPositions);
            foreach (LinePostController post in TopLine.LinePosts) post.SetLimitMark();
        }

        /// <summary>
        /// Numbers the bottom line's posts like the top line's.
        /// </summary>
        public void AddPostToList(bool keepPositions)
        {
            NumberPosts(BottomLine, keepPositions);
        }

        public void ResetBottomLinePosts()
        {
            NumberPosts(BottomLine, false);
            BottomLine.ResetImages();
        }

        public void ResetPositions()
        {
            for (int i = 0; i < TopLine.LinePosts.Count; i++) ResetPosition(TopLine, i);
            for (int i = 0; i < BottomLine.LinePosts.Count; i++) ResetPosition(BottomLine, i);
        }

        public void RemoveLimitMarks()
        {
            foreach (LinePostController post in TopLine.LinePosts) post.RemoveLimitMark();
        }

        /// <summary>
        /// Keeps the range shown before a zoom, for going back.
        /// </summary>
        public void AddLastNumbers()
        {
            _lastNumbers.Push(new[] { IntervalNumber, StartingNumber, RealStartingNumber, RealFinalNumber });
        }

        /// <summary>
        /// Zooms into the interval that starts at StartingNumber (set by the zoom): it becomes the
        /// new range, divided in ten.
        /// </summary>
        public void ZoomChangeNumbers()
        {
            IntervalNumber /= RANGE_INTERVALS;
            RealStartingNumber = StartingNumber;
            RealFinalNumber = RealStartingNumber + IntervalNumber * RANGE_INTERVALS;
            StartingNumber = RealStartingNumber - IntervalNumber * POSTS_BEFORE_RANGE;
        }

        public void SetLastTopPostPositions()
        {
            var positions = new Vector3[TopLine.LinePosts.Count];
            for (int i = 0; i < positions.Length; i++) positions[i] = TopLine.LinePosts[i].transform.localPosition;
            _lastSpaceLinePositions.Add(positions);
        }

        public void ClearLastNumbers()
        {
            _lastNumbers.Clear();
        }

        /// <summary>
        /// Goes back to the range kept by the last AddLastNumbers; false when there is none.
        /// </summary>
        public bool RestoreLastNumbers()
        {
            if (_lastNumbers.Count == 0) return false;
            float[] numbers = _lastNumbers.Pop();
            IntervalNumber = numbers[0];
            StartingNumber = numbers[1];
            RealStartingNumber = numbers[2];
            RealFinalNumber = numbers[3];
            if (_lastSpaceLinePositions.Count > 0)
            {
                Vector3[] positions = _lastSpaceLinePositions[_lastSpaceLinePositions.Count - 1];
                _lastSpaceLinePositions.RemoveAt(_lastSpaceLinePositions.Count - 1);
                for (int i = 0; i < positions.Length && i < TopLine.LinePosts.Count; i++)
                    TopLine.LinePosts[i].transform.localPosition = positions[i];
            }
            return true;
        }

        /// <summary>
        /// Moves a post that left the line to the other end, one interval past the last post on
        /// that side.
        /// </summary>
        public void ChangePostPosition(LinePostController post)
        {
            List<LinePostController> posts = post.SliderController != null && post.SliderController.LinePosts.Contains(post)
                ? post.SliderController.LinePosts
                : TopLine.LinePosts;
            if (posts.Count < 2) return;
            float spacing = Mathf.Abs(posts[1].transform.localPosition.x - posts[0].transform.localPosition.x);
            posts.Remove(post);
            if (_movementController.Direction == 1)
            {
                LinePostController first = posts[0];
                post.transform.localPosition = first.transform.localPosition + Vector3.left * spacing;
                post.SetText(first.PostNumber - IntervalNumber);
                posts.Insert(0, post);
            }
            else
            {
                LinePostController last = posts[posts.Count - 1];
                post.transform.localPosition = last.transform.localPosition + Vector3.right * spacing;
                post.SetText(last.PostNumber + IntervalNumber);
                posts.Add(post);
            }
            if (posts == TopLine.LinePosts)
            {
                StartingNumber = posts[0].PostNumber;
                post.SetLimitMark();
            }
        }

        private void NumberPosts(LNBSliderController line, bool keepPositions)
        {
            for (int i = 0; i < line.LinePosts.Count; i++)
            {
                LinePostController post = line.LinePosts[i];
                if (!keepPositions) ResetPosition(line, i);
                post.SetText(StartingNumber + i * IntervalNumber);
            }
        }

        /// <summary>
        /// Puts the i-th post of a line where the i-th post was at the start.
        /// </summary>
        private void ResetPosition(LNBSliderController line, int index)
        {
            if (_initialPositions.TryGetValue(line, out Vector3[] positions) && index < positions.Length)
                line.LinePosts[index].transform.localPosition = positions[index];
        }
    }
}
