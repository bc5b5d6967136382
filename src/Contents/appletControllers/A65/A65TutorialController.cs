/*
 * Drives the tutorial hints for A65Controller. It places a marker beside the post that starts the
 * interval holding the target, then enables zoom once that post reaches the matching side
 * collider. Init subscribes to static events on LinePostController and LNBZoomController and locks
 * zoom; EndTutorial removes those subscriptions. InitHelp and EndHelp add and remove only the
 * collider handlers used after help. _isRight records which side of world x = 0 the marker sits
 * on, which decides whether the left or the right collider event counts.
 */
using Contents.Widgets.LNBLocation.Controllers;
using UnityEngine;

namespace Contents.AppletControllers.A65
{
    public class A65TutorialController
    {
        private A65Controller _a65Controller;

        /// <summary>
        /// The marker currently shown; the handlers' null checks use it to tell whether a hint is
        /// active.
        /// </summary>
        public GameObject InstantiatedMark { get; private set; } = null;

        /// <summary>
        /// True when the marker sits at a positive world x; decides which of the two collider
        /// handlers may enable zoom.
        /// </summary>
        private bool _isRight;

        /// <summary>
        /// Subscribes the handlers, sets the tutorial state, locks zoom and back so the player must
        /// follow the hint, then places a first marker.
        /// </summary>
        public void Init(A65Controller a65Controller)
        {
            LinePostController.OnPostChangePosition += CheckRangeAndInstantiateMark;
            LNBZoomController.OnZoomClick += DestroyInstantiatedMark;
            LNBZoomController.OnZoomDone += InstantiateMarkAfterZoom;
            LNBZoomController.OnRightColliderEnter += CheckZoomAllowedRight;
            LNBZoomController.OnLeftColliderEnter += CheckZoomAllowedLeft;
            _a65Controller = a65Controller;
            _a65Controller.InTutorial = true;
            _a65Controller.ZoomController.ZoomAllowed = false;
            _a65Controller.ZoomController.BackAllowed = false;
            _a65Controller.TutorialHand.SetActive(true);
            CheckOnInstantiatedPosts();
        }

        public void EndTutorial()
        {
            LinePostController.OnPostChangePosition -= CheckRangeAndInstantiateMark;
            LNBZoomController.OnZoomClick -= DestroyInstantiatedMark;
            LNBZoomController.OnZoomDone -= InstantiateMarkAfterZoom;
            LNBZoomController.OnRightColliderEnter -= CheckZoomAllowedRight;
            LNBZoomController.OnLeftColliderEnter -= CheckZoomAllowedLeft;
            _a65Controller.TutorialHand.SetActive(false);
            _a65Controller.InTutorial = false;
            DestroyInstantiatedMark();
        }

        public void InitHelp()
        {
            LNBZoomController.OnRightColliderEnter += CheckZoomAllowedRight;
            LNBZoomController.OnLeftColliderEnter += CheckZoomAllowedLeft;
        }

        public void EndHelp()
        {
            LNBZoomController.OnRightColliderEnter -= CheckZoomAllowedRight;
            LNBZoomController.OnLeftColliderEnter -= CheckZoomAllowedLeft;
            DestroyInstantiatedMark();
        }

        private void CheckRangeAndInstantiateMark(LinePostController postController)
        {
            if (postController.ResidingLine != 1 || !_a65Controller.InTutorial || (InstantiatedMark != null)) return;
            if (_a65Controller.PoolingController.IntervalNumber == _a65Controller.PoolingController.MaxIntervalNumber) return;
            if (_a65Controller.Result >= postController.PostNumber && (_a65Controller.Result < postController.PostNumber + _a65Controller.PoolingController.IntervalNumber))
            {
                InstantiatedMark = Object.Instantiate(_a65Controller.TutorialMark, _a65Controller.ParentTutorialMark);
                // World x is set 0.45 units right of the post, then local y is zeroed so the
                // height is measured from the marker's parent.
                InstantiatedMark.transform.position = new Vector3(postController.transform.position.x + 0.45f, InstantiatedMark.transform.position.y,
                    InstantiatedMark.transform.position.z);
                InstantiatedMark.transform.localPosition = new Vector3(InstantiatedMark.transform.localPosition.x, 0, InstantiatedMark.transform.localPosition.z);
                _isRight = InstantiatedMark.transform.position.x > 0;
            }
        }

        /// <summary>
        /// Scans adjacent bottom-line posts for the pair with post i ≤ target &lt; post i + 1 and
        /// places a marker at post i. It runs without the InTutorial and existing-marker checks
        /// used by CheckRangeAndInstantiateMark.
        /// </summary>
        public void CheckOnInstantiatedPosts()
        {
            for (int i = 0; i < _a65Controller.PoolingController.BottomLine.LinePosts.Count - 1; i++)
                if ((_a65Controller.Result >= _a65Controller.PoolingController.BottomLine.LinePosts[i].PostNumber &&
                     (_a65Controller.Result < _a65Controller.PoolingController.BottomLine.LinePosts[i + 1].PostNumber)))
                {
                    InstantiatedMark = Object.Instantiate(_a65Controller.TutorialMark, _a65Controller.ParentTutorialMark);
                    InstantiatedMark.transform.position = new Vector3(_a65Controller.PoolingController.BottomLine.LinePosts[i].transform.position.x + 0.45f,
                        0, InstantiatedMark.transform.position.z);
                    InstantiatedMark.transform.localPosition = new Vector3(InstantiatedMark.transform.localPosition.x, 0, InstantiatedMark.transform.localPosition.z);
                    if (InstantiatedMark.transform.position.x > 0)
                        _isRight = true;
                    else
                        _isRight = false;
                }
        }

        /// <summary>
        /// After a zoom finishes, repeats the bottom-line scan unless the spacing is
        /// MaxIntervalNumber, then turns zoom off so the next zoom waits for a collider check.
        /// </summary>
        private void InstantiateMarkAfterZoom()
        {
            if (_a65Controller.PoolingController.IntervalNumber == _a65Controller.PoolingController.MaxIntervalNumber) return;
            for (int i = 0; i < _a65Controller.PoolingController.BottomLine.LinePosts.Count - 1; i++)
                if ((_a65Controller.Result >= _a65Controller.PoolingController.BottomLine.LinePosts[i].PostNumber &&
                     (_a65Controller.Result < _a65Controller.PoolingController.BottomLine.LinePosts[i + 1].PostNumber)))
                {
                    InstantiatedMark = Object.Instantiate(_a65Controller.TutorialMark, _a65Controller.ParentTutorialMark);
                    InstantiatedMark.transform.position = new Vector3(_a65Controller.PoolingController.BottomLine.LinePosts[i].transform.position.x + 0.45f, 0,
                        InstantiatedMark.transform.position.z);
                    InstantiatedMark.transform.localPosition = new Vector3(InstantiatedMark.transform.localPosition.x, 0, InstantiatedMark.transform.localPosition.z);
                    if (InstantiatedMark.transform.position.x > 0)
                        _isRight = true;
                    else
                        _isRight = false;
                }

            _a65Controller.ZoomController.ZoomAllowed = false;
        }

        /// <summary>
        /// For a marker on the left: when a post entering the right collider starts the target's
        /// interval, zoom and its hand hint are enabled, movement stops and the marker is removed.
        /// </summary>
        private void CheckZoomAllowedRight(LinePostController postController)
        {
            if (InstantiatedMark == null) return;
            if (_a65Controller.PoolingController.IntervalNumber == _a65Controller.PoolingController.MaxIntervalNumber || _isRight) return;
            if (_a65Controller.Result >= postController.PostNumber && (_a65Controller.Result < postController.PostNumber + _a65Controller.PoolingController.IntervalNumber))
            {
                _a65Controller.ZoomController.ZoomAllowed = true;
                _a65Controller.ZoomController.ZoomHandTutorial.SetActive(true);
                _a65Controller.MovementController.MoveAllowed = false;
                DestroyInstantiatedMark();
            }
        }

        /// <summary>
        /// Mirror case for a marker on the right: the post entering the left collider must be the
        /// one just after the target's interval, that is post − interval ≤ target &lt; post.
        /// </summary>
        private void CheckZoomAllowedLeft(LinePostController postController)
        {
            if (InstantiatedMark == null) return;
            if (_a65Controller.PoolingController.IntervalNumber == _a65Controller.PoolingController.MaxIntervalNumber || !_isRight) return;
            if (_a65Controller.Result < postController.PostNumber && (_a65Controller.Result >= postController.PostNumber - _a65Controller.PoolingController.IntervalNumber))
            {
                _a65Controller.ZoomController.ZoomAllowed = true;
                _a65Controller.ZoomController.ZoomHandTutorial.SetActive(true);
                _a65Controller.MovementController.MoveAllowed = false;
                DestroyInstantiatedMark();
            }
        }

        /// <summary>
        /// The null check means that repeated calls, such as from HelpAction, EndHelp and
        /// EndTutorial, do nothing after the first.
        /// </summary>
        public void DestroyInstantiatedMark()
        {
            if (InstantiatedMark == null) return;
            Object.Destroy(InstantiatedMark);
            InstantiatedMark = null;
        }
    }
}
