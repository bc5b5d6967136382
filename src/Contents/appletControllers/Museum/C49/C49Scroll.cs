/*
 * Hosts the statement picture in a horizontal ScrollRect. When the picture is wider than the view,
 * it plays a hand-drag tutorial that scrolls the picture once by itself. OnFinishedAnimation fires
 * when that tutorial ends, or at once when there is nothing to scroll; C49Controller waits on it
 * to set the statement text.
 */
namespace Contents.AppletControllers.Museum.C49
{
    using System.Collections;
    using Core.UI.TutorialHand;
    using static Definitions.General;
    using Motors.Shared;
    using UnityEngine;
    using UnityEngine.UI;

    public class C49Scroll : MonoBehaviour
    {
        /// <summary>
        /// The target scroll position is this width over the content width, so a content 3040 wide
        /// scrolls to 0.5.
        /// </summary>
        private const float DEFAULT_WITH = 1520f;
        private const float DECORATION_WIDTH = 80;
        [SerializeField] private RectTransform _content;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private RectTransform _rectTransform;
        [SerializeField] private TutorialHandController _tutorialHandController;
        private MuseumPicture _picture;
        public event VoidDelegate OnFinishedAnimation;

        /// <summary>
        /// Restart the scroll rect 
        /// </summary>
        public void RestartScroll()
        {
            _scrollRect.horizontalNormalizedPosition = 0;
        }

        /// <summary>
        /// Instantiate the picture gameObject, in order to avoid chages to the picture prefab 
        /// </summary>
        public MuseumPicture InstantiatePicture(MuseumPicture picture)
        {
            _picture = picture.gameObject.InstantiateAndGet<MuseumPicture>(parent:_content);
            _picture.transform.SetAsFirstSibling();
            return _picture;
        }

        public void StartScrollTutorial()
        {
            StartCoroutine(WaitForTutorial());
        }

        private IEnumerator WaitForTutorial()
        {
            yield return new WaitForEndOfFrame();
            // Widths are read after the frame ends, once the new picture is in the content.
            // Content at most 80 wider than the view counts as not scrollable: a view of 1500 with
            // content of 1560 skips the tutorial.
            if(_rectTransform.rect.width + DECORATION_WIDTH > _content.rect.width)
            {
                OnFinishedAnimation?.Invoke();
                yield break;
            }
            // Manual scrolling is off during the tutorial and is restored when AnimateScroll ends.
            _scrollRect.horizontal = false;
            _tutorialHandController.DragAnimation(Vector3.right * 300, Vector3.left * 250, false).OnDragAnimationStart += DragAnimation;
        }

        private void DragAnimation()
        {
            StartCoroutine(AnimateScroll());
        }

        private IEnumerator AnimateScroll()
        {
            float time = 0f;
            float initialValue = _scrollRect.horizontalNormalizedPosition;
            float finalValue = DEFAULT_WITH/_content.rect.width;
            // Runs for about one second of frame time. Lerp clamps its parameter, and the final
            // assignment lands exactly on the target.
            while(time < 1f)
            {
                _scrollRect.horizontalNormalizedPosition = Mathf.Lerp(initialValue, finalValue, time);
                time += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            _scrollRect.horizontalNormalizedPosition = finalValue;
            _scrollRect.horizontal = true;
            OnFinishedAnimation?.Invoke();
        }
    }
}
