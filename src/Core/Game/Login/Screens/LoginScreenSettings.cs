/*
 * Settings menu screen of the login flow that jumps to the students or classrooms screens and
 * returns to the Home scene after an upward transition. A static flag lets the caller request the
 * down animation for the next enable only.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Others;
using Contents.UI.Others;
using UnityEngine.Events;

namespace Core.Game.Login.Screens
{
    public class LoginScreenSettings : LoginScreenController
    {
        [SerializeField] TransitionPanelController _transitionPanel;
        [SerializeField] Button _backButton;

        private static bool _showAnimation = false;
        bool _isGoingBack = false;

        public static bool ShowAnimation
        {
            get => _showAnimation;
            set => _showAnimation = value;
        }

        public void GoEditStudents()
        {
            GoToScreen(LoginController.LoginScreens.school_students);
        }

        public void GoEditClassrooms()
        {
            GoToScreen(LoginController.LoginScreens.school_classes);
        }

        public void Back()
        {
            // Repeated clicks during the transition start only one scene load.
            if (_isGoingBack) return;
            _isGoingBack = true;

            _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, () => SceneLoader.LoadScene("Home"));
        }

        void Awake()
        {
            base.Awake();
            _backButton.onClick.AddListener(Back);
        }

        private void OnDestroy()
        {
            // Resets the shared statics so the next login flow opens on the menu without the
            // animation.
            LoginScreenSettings.ShowAnimation = false;
            LoginController.InitScreen = LoginController.LoginScreens.menu;
            _backButton.onClick.RemoveListener(Back);
        }

        private void OnEnable()
        {
            _transitionPanel.DownAnimator.enabled = ShowAnimation;
            // The flag is used once: later enables skip the animation unless it is set again.
            ShowAnimation = false;
        }
    }
}
