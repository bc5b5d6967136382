/*
 * Guides a first press on one button. After a 3-second wait, a hand animation clicks the target
 * button, and each click briefly tints it with its Correct color. Any OnButtonPressed event, or
 * ForceTutorialEnd, marks the tutorial finished. Finishing stops the animation and detaches the
 * click handler, and if the wait has not ended yet, it keeps the animation from ever starting.
 */
using System.Collections;
using Contents.Motors.Shared;
using Core.EventManager;
using Core.UI.TutorialHand;
using static Definitions.General;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.MSU
{
    public class MSUTutorial
    {
        /// <summary>
        /// Hosts the coroutines, since this class is not a MonoBehaviour itself.
        /// </summary>
        private readonly MonoBehaviour _monoBehaviour;
        private readonly TutorialHandController _handController;

        private MSUButton                  _targetButton;
        /// <summary>
        /// Checked after the wait, so that finishing early prevents the hand animation from
        /// starting.
        /// </summary>
        private bool                       _isTutorialCompleted;
        private TutorialHandAnimation      _handAnimation;
        private readonly WaitForSeconds    _tutorialWaitTime       = new WaitForSeconds(3);
        private readonly Color             _buttonDefaultColor     = Color.white;
        private          WaitForSeconds    _handClickAnimationDuration = new WaitForSeconds(0.25f);

        public MSUTutorial(MonoBehaviour monoBehaviour, TutorialHandController handController)
        {
            _monoBehaviour = monoBehaviour;
            _handController = handController;
        }

        public void StartTutorial(MSUButton button)
        {
            _targetButton = button;
            // The listener is registered for a single call, so only the first button press ends
            // the tutorial.
            EventManager.AddListenerOnce<OnButtonPressed>(OnButtonPressedFinishTutorial);
            _monoBehaviour.StartCoroutine(TutorialWaitCoroutine());
        }

        public void ForceTutorialEnd() => FinishTutorial();

        private IEnumerator TutorialWaitCoroutine()
        {
            yield return _tutorialWaitTime;
            if (_isTutorialCompleted) yield break;
            
            // The hand animates in the hand controller's local space, so the button's world
            // position is converted first.
            var buttonPosition = _handController.transform.InverseTransformPoint(_targetButton.transform.position);

            _handAnimation = _handController.ClickAnimation(buttonPosition, true);
            _handAnimation.OnHandIsClicked += HandAnimationOnHandIsClicked;
        }

        private void HandAnimationOnHandIsClicked() => _monoBehaviour.StartCoroutine(ChangeTargetButtonColorCoroutine());

        private IEnumerator ChangeTargetButtonColorCoroutine()
        {
            // Shows the Correct color for 0.25 s, then restores white rather than any earlier
            // color.
            _targetButton.ButtonImage.color = _targetButton.ButtonColorConfiguration.Correct.Color;
            yield return _handClickAnimationDuration;
            _targetButton.ButtonImage.color = _buttonDefaultColor;
        }

        private void OnButtonPressedFinishTutorial(OnButtonPressed a) => FinishTutorial();

        private void FinishTutorial()
        {
            _isTutorialCompleted = true;
            
            // The animation exists only after the wait ends. An earlier finish just sets the flag.
            if(_handAnimation == null) return;
            
            _handAnimation.StopHandAnimation();
            _handAnimation.OnHandIsClicked -= HandAnimationOnHandIsClicked;
        }
    }
}
