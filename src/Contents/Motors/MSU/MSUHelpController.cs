/*
 * Plays result animations on the controller's answer buttons and hides wrong ones, reading the
 * button list live through the controller. Solving and the pressed-and-hide help both raise
 * OnAdditionalEventStart and wait once for OnButtonAnimationFinished. They then hide a stored
 * number of incorrect buttons and raise OnAdditionalEventFinished. This class also evens out label
 * sizes: every button auto-sizes for a frame, then all of them are fixed to the smallest size
 * found.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.Motors.Shared;
using Core.EventManager;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Contents.Motors.MSU
{
    public class MSUHelpController
    {
        private MSUController MotorController { get; }
        private List<MSUButton> Buttons => MotorController.CurrentButtons;

        private Coroutine _textSizingCoroutine;
        /// <summary>
        /// The count is kept between the triggering call and OnHideAnimationFinished.
        /// </summary>
        private int _buttonsToHideAfterWrongAnimation;
        private readonly OnAdditionalEventStart _onAdditionalEventStart=new OnAdditionalEventStart();
        private readonly OnAdditionalEventFinished _onAdditionalEventFinished=new OnAdditionalEventFinished();
        public MSUHelpController(MSUController motorController)
        {
            MotorController = motorController;
        }

        public void HidePressedButtonAndDesiredTotal(int totalButtons)
        {
            EventManager.TriggerEvent(_onAdditionalEventStart);
            EventManager.AddListenerOnce<OnButtonAnimationFinished>(OnHideAnimationFinished);
            _buttonsToHideAfterWrongAnimation = totalButtons;
            LastPressedButtonWrongAnimation();
        }

        public void HidePressedButton()
        {
            LastPressedButtonWrongAnimation();
        }

        private void OnHideAnimationFinished (OnButtonAnimationFinished eventData)
        {
            HideIncorrectButtons(_buttonsToHideAfterWrongAnimation);
            EventManager.TriggerEvent(_onAdditionalEventFinished);
        }

        /// <summary>
        /// Find returns null if no current button has LastPressedButtonIndex as its id, for example
        /// -1 after a reset, and the call then throws.
        /// </summary>
        private void LastPressedButtonWrongAnimation()
        {
            Buttons
                .Find(x=> x.Id==MotorController.LastPressedButtonIndex)
                .TriggerAnimation(MSUButtonAnimations.AnimationType.Fail);
        }
        
        public void SolveStatement()
        {
            EventManager.TriggerEvent(_onAdditionalEventStart);
            EventManager.AddListenerOnce<OnButtonAnimationFinished>(OnHideAnimationFinished);

            // Every button except the correct one: 4 buttons give 3, while 1 or 0 buttons give 0.
            _buttonsToHideAfterWrongAnimation = Buttons.Count - 1 <=0 ? 0 : Buttons.Count - 1;

            Buttons.Find(x => x.Id == MotorController.CorrectId)
                .TriggerAnimation(MSUButtonAnimations.AnimationType.Correct);
        }

        /// <summary>
        /// Walks the list in a circle from a random offset and collects non-correct buttons.
        /// disabledButtons starts at 1, so the hide animations start as soon as totalButtons
        /// buttons have been collected. Example: with 5 buttons and totalButtons 2, the second
        /// wrong button makes the counter 3, and both buttons are hidden. If fewer wrong buttons
        /// exist than requested, none are hidden. With totalButtons 0, the first wrong button is
        /// hidden.
        /// </summary>
        public void HideIncorrectButtons(int totalButtons)
        {
            List<MSUButton> buttonsToDisable=new List<MSUButton>()
            {
            
            };
            int totalButtonsCount = Buttons.Count;
            int disabledButtons=1;
            
            // Random.Range with int bounds excludes the max, so the offset is 0 to count, and
            // count wraps to 0 in the modulo.
            int randomStart = Random.Range(0, totalButtonsCount+1);

            for (int i = 0; i < totalButtonsCount; i++)
            {
                int randomizedI = (randomStart + i) % totalButtonsCount;
                if (Buttons[randomizedI].Id != MotorController.CorrectId)
                {
                    buttonsToDisable.Add(Buttons[randomizedI]);
                    disabledButtons++;
                    
                    if(disabledButtons>totalButtons)
                    {
                        foreach (var btn in buttonsToDisable)
                        {
                            btn.TriggerAnimation(MSUButtonAnimations.AnimationType.Hide);
                        }

                        return;
                    }
                }
            }
        }
        
        public void SetMaxTextSizeForAllButtons()
        {
            // A running resize is stopped first so that two coroutines never write font sizes at
            // the same time.
            if(_textSizingCoroutine != null)
                MotorController.StopCoroutine(_textSizingCoroutine);
            
            _textSizingCoroutine = MotorController.StartCoroutine(SetMaxTextSizeForAllButtonsCoroutine());
        }

        private IEnumerator SetMaxTextSizeForAllButtonsCoroutine()
        {
            int totalButtons = Buttons.Count;

            AutosizeAllButtons(totalButtons);

            // Waits a frame so auto-sizing has set each fontSize before it is read.
            yield return new WaitForEndOfFrame();

            float minSizeFont = GetMinFontSizeFromButtons(totalButtons);

            ApplyMinFontToButtons(totalButtons, minSizeFont);

            yield return new WaitForEndOfFrame();
        }

        private void ApplyMinFontToButtons(int totalButtons, float minFont)
        {
            for (int i = 0; i < totalButtons; i++)
            {
                Buttons[i].TextField.enableAutoSizing = false;
                Buttons[i].TextField.fontSize = minFont;
            }
        }

        private float GetMinFontSizeFromButtons(int totalButtons)
        {
            float minSizeFont = float.PositiveInfinity;
            for (int i = 0; i < totalButtons; i++)
            {
                if (minSizeFont > Buttons[i].TextField.fontSize)
                {
                    minSizeFont = Buttons[i].TextField.fontSize;
                }
            }

            return minSizeFont;
        }

        private void AutosizeAllButtons(int totalButtons)
        {
            for (int i = 0; i < totalButtons; i++)
            {
                Buttons[i].TextField.enableAutoSizing = true;
            }
        }
    }
}
