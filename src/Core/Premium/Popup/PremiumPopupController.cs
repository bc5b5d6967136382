/*
 * Shows and hides a premium upsell popup through the animator's "Show" bool, and sends its OK and
 * close buttons either to callbacks supplied by the caller or to default actions. Show enables
 * raycasting, activates the object, stores the caller type and callbacks, then wires the buttons.
 * Hide turns raycasting off and clears the bool but leaves the object active. By default OK opens
 * the "PremiumPayment" scene and close hides the popup.
 */
using Contents.UI.Others;
using Core.Others;
using MyBox;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Core.Premium.Popup
{
    public class PremiumPopupController: MonoBehaviour
    {
        public enum OriginalCallerType
        {
            NONE,
            CURRICULUM,
            REPORTS,
            ACTIVITY_SCROLL,
            FAIR,
            CITY,
            ADD_USERS
        }
        private const string SHOW_PARAMETER_NAME = "Show";

        [SerializeField]
        private Button _okButton;
        [SerializeField]
        private Button _closeButton;
        [SerializeField]
        private Button _shadowedPanelButton;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private TransitionPanelController _transitionPanel;
        [SerializeField]
        private GraphicRaycaster _graphicRaycaster;

        /// <summary>
        /// When set, these replace the default OK and close behaviour; every Show call overwrites
        /// both, so passing null brings the defaults back.
        /// </summary>
        private Action _onClickOkCustomCallback;
        private Action _onClickCloseCustomCallback;
        private OriginalCallerType _originalCaller;

        public void Show(OriginalCallerType originalCaller, Action onClickOkCustomCallback = null, Action onClickCloseCustomCallback = null)
        {
            // The raycaster comes from the inspector or else from this object's component;
            // enabling it lets the buttons take clicks again after an earlier Hide.
            SetupGraphicRaycaster();
            EnableGraphicRaycaster();

            gameObject.SetActive(true);
            
            _originalCaller = originalCaller;
            SetCustomCallbacks(onClickOkCustomCallback, onClickCloseCustomCallback);
            SetupButtonListeners();
            _animator.SetBool(Animator.StringToHash(SHOW_PARAMETER_NAME), true);
        }

        private void SetCustomCallbacks(Action onClickOkCustomCallback, Action onClickCloseCustomCallback)
        {
            _onClickOkCustomCallback = onClickOkCustomCallback;
            _onClickCloseCustomCallback = onClickCloseCustomCallback;
        }

        private void SetupButtonListeners()
        {
            // Removing before adding keeps one listener per button even when Show is called many
            // times.
            _okButton.onClick.RemoveListener(OnClickOk);
            _closeButton.onClick.RemoveListener(OnClickClose);
            _okButton.onClick.AddListener(OnClickOk);
            _closeButton.onClick.AddListener(OnClickClose);
        }
        private void OnClickOk()
        {
            // A custom callback fully replaces the default, so the popup does not hide or change
            // scene here.
            if (_onClickOkCustomCallback != null)
            {
                _onClickOkCustomCallback?.Invoke();

                return;
            }

            GoToPaymentScene();
        }

        private void OnClickClose()
        {
            if (_onClickCloseCustomCallback != null)
            {
                _onClickCloseCustomCallback?.Invoke();

                return;
            }

            Hide();
        }

        public void GoToPaymentScene()
        {
            // With a transition panel, the scene loads from the panel's animation callback while
            // the popup starts hiding at once; without one, this method only hides.
            if (_transitionPanel != null)
            {
                _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, LoadPremiumPaymentScene);
            }

            Hide();
        }

        public void GoToPaymentSceneWithoutTransitionPanel()
        {
            Hide();
            LoadPremiumPaymentScene();
        }

        private void LoadPremiumPaymentScene()
        {
            // The caller type is stored in a static field before loading, so it is still available
            // after this scene is replaced.
            PremiumPaymentScreen.OriginalCaller = _originalCaller;
            SceneLoader.LoadScene("PremiumPayment");
        }

        public void Hide()
        {
            // Turning raycasts off first keeps clicks from reaching the buttons while the hide
            // animation plays; the object stays active until DeactivateObject runs.
            DisableGraphicRaycaster();

            _animator.SetBool(Animator.StringToHash(SHOW_PARAMETER_NAME), false);
        }

        public void DeactivateObject()
        {
            gameObject.SetActive(false);
        }

        private void SetupGraphicRaycaster()
        {
            if (_graphicRaycaster == null)
            {
                _graphicRaycaster = gameObject.GetComponent<GraphicRaycaster>();
            }
        }

        private void EnableGraphicRaycaster()
        {
            if (_graphicRaycaster != null)
            {
                _graphicRaycaster.enabled = true;
            }
        }

        private void DisableGraphicRaycaster()
        {
            if (_graphicRaycaster != null)
            {
                _graphicRaycaster.enabled = false;
            }
        }
    }
}
