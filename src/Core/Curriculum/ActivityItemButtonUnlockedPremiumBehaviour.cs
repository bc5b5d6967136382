/*
 * Binds a button to one activity: Init subscribes the click handler, and OnDestroy removes it. A
 * click plays the given button animation, then records the activity's scene, pack and variation in
 * CurriculumSession. It then starts the upward transition, whose callback loads the intermediate
 * landscape scene.
 */
using Contents.UI.Others;
using Core.Game.GameRequests;
using Core.Others;
using Definitions;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Curriculum
{
    /// <summary>
    /// An unlocked activity of a premium account: clicking opens it as a curriculum session, through
    /// the landscape loader, once the transition has closed.
    /// </summary>
    public class ActivityItemButtonUnlockedPremiumBehaviour : MonoBehaviour
    {
        private Button _button;

        private GameRequestsController.ReportsRequests.Activities _activity;

        private TransitionPanelController _transitionPanelController;

        private System.Action _buttonAnimationAction;

        public void Init(Button button, GameRequestsController.ReportsRequests.Activities activity,
            TransitionPanelController transitionPanelController, System.Action buttonAnimationAction)
        {
            _button = button;
            _activity = activity;
            _transitionPanelController = transitionPanelController;
            _buttonAnimationAction = buttonAnimationAction;
            _button.onClick.AddListener(ButtonClicked);
        }

        private void ButtonClicked()
        {
            _buttonAnimationAction();
            // The session is filled before the transition starts, so it already holds the scene,
            // pack and variation when the callback runs.
            CurriculumSession.StartActivity(_activity.sceneName, _activity.pack, _activity.variation);
            _transitionPanelController.StartAnimation(TransitionPanelController.Direction.up,
                () => SceneLoader.LoadScene(Scenes.INTERMIDIATE_LANDSCAPE));
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(ButtonClicked);
        }
    }
}
