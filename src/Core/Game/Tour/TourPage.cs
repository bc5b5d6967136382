/*
 * Configures one tour page once, then switches its page objects on and off. Init builds progress
 * indicators, shows or hides the continue button and the animator, and wires the exit button to
 * the controller's exit callback. It also wires either the continue button or an event
 * subscription to the page-completed callback, and initializes every page object. EnablePage and
 * ResetPage then forward to those objects.
 */
using UnityEngine;
using UnityEngine.UI;
using MyBox;

namespace Core.Game.Tour
{
    [HelpURL("https://docs.example/tour#page")]
    public class TourPage : MonoBehaviour
    {
        public enum ContinueMethod
        { button, unityEvent }

        [SerializeField]
        ContinueMethod _continueMethod;

        /// <summary>
        /// MyBox attributes: this field only appears in the Inspector when the page continues by
        /// event, and its enum list is searchable.
        /// </summary>
        [SerializeField, ConditionalField(nameof(_continueMethod), false, ContinueMethod.unityEvent), SearchableEnum]
        TourEventsTranslator.TourEventsType _subscribeToEvent;

        [Header("Button paramters")]
        [SerializeField]
        Button _exitButton;
        [SerializeField, ConditionalField(nameof(_continueMethod), false, ContinueMethod.button)]
        Button _continueButton;

        [Header("Page components")]
        [SerializeField]
        bool _pageIndicator;
        [SerializeField, ConditionalField(nameof(_pageIndicator))]
        Transform _progressGridLayout;

        [SerializeField]
        bool _animation;
        [SerializeField, ConditionalField(nameof(_animation))]
        Animator _animator;

        [Header("Page objects")]
        [SerializeField]
        TourPageObject[] _tourPageObjects;

        private bool ContinueMethodIsButton { get { return _continueMethod == ContinueMethod.button; } }

        private bool _initialized;

        /// <summary>
        /// Runs once per page; later calls do nothing, so indicators are not duplicated when a tour
        /// is restarted.
        /// </summary>
        public void Init(TourPageParameters parameters, TourEventsTranslator tourEventsTranslator)
        {
            if (!_initialized)
            {
                if (_pageIndicator)
                {
                    // One indicator per page, all in OtherColor except the one at CurrentPage.
                    // Example: with 4 pages and CurrentPage 2, the third indicator uses
                    // CurrentColor.
                    var indicators = new Image[parameters.TotalPages];
                    for (int i = 0; i < parameters.TotalPages; i++)
                    {
                        indicators[i] = parameters.PageResources.ProgressIndicator.Object.InstantiateAndGet<Image>(_progressGridLayout);
                        indicators[i].color = parameters.PageResources.ProgressIndicator.OtherColor;
                    }
                    indicators[parameters.CurrentPage].color = parameters.PageResources.ProgressIndicator.CurrentColor;
                }

                if (_continueButton != null)
                {
                    _continueButton.gameObject.SetActive(ContinueMethodIsButton);
                }

                if (_animator != null)
                {
                    _animator.enabled = _animation;
                }

                if (_exitButton != null)
                {
                    _exitButton.gameObject.SetActive(true);

                    // Clearing the listeners first keeps a single handler on the button.
                    _exitButton.onClick.RemoveAllListeners();
                    _exitButton.onClick.AddListener(parameters.OnExit);
                }

                // With the button method, _continueButton must be assigned, since it is used here
                // without a null check.
                if (ContinueMethodIsButton)
                {
                    _continueButton.onClick.RemoveAllListeners();
                    _continueButton.onClick.AddListener(parameters.OnPageCompleted);
                }
                else
                {
                    tourEventsTranslator.AddListenerToEvent(_subscribeToEvent);
                }

                for (int i = 0; i < _tourPageObjects.Length; i++)
                {
                    _tourPageObjects[i].Init();
                    _tourPageObjects[i].InitComponents();
                }

                _initialized = true;
            }
        }

        /// <summary>
        /// Each object is activated before its page values are applied.
        /// </summary>
        public void EnablePage()
        {
            for (int i = 0; i < _tourPageObjects.Length; i++)
            {
                _tourPageObjects[i].ChangeObjectState(true);
                _tourPageObjects[i].ApplyPageValues();
            }
        }

        public void ResetPage()
        {
            for (int i = 0; i < _tourPageObjects.Length; i++)
            {
                _tourPageObjects[i].ResetPage();
            }
        }
    }
}
