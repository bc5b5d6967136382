/*
 * Manages a set of integer input fields that are checked against statement results, with flags on
 * each field for locking and feedback. HardLock keeps a field's text on reset and keeps it
 * disabled on unlock; unless ForceCorrection is also set, it leaves the field uncoloured.
 * CheckIfCorrectIndex sets both flags when a field is answered correctly and CanBeOverwritten is
 * false, which pins that answer. The entries are structs held in the array, so flag changes last
 * only when written through an array index, as CheckIfCorrectIndex does.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor2
{
    public class MultipleInputFields : MonoBehaviour
    {
        // Attributes
        #region Serialized Fields
            [SerializeField] private GameObject _resultInput;
            [SerializeField] private InputProperties[] _inputs;
        #endregion

        // Properties
        public InputProperties[] Inputs { get { return _inputs; } }
        public GameObject ResultValue { 
            get 
            {
                // The foreach works on struct copies, but the Image is a reference, so the green
                // colour set here stays.
                foreach(InputProperties input in _inputs)
                {
                    if (!input.HardLock || input.ForceCorrection)
                    {
                        input.ResultBackground.color = Color.green;
                    }
                }
                return _resultInput; 
            }
        }

        // Public methods
        public void ResetInputFields()
        {
            foreach (InputProperties input in _inputs)
            {
                if (!input.HardLock)
                {
                    input.InputField.Text = string.Empty;
                }
                input.ResultBackground.color = Color.white;
                // Unlike UnlockInputFields, reset enables every field, hard-locked ones included;
                // only their text is kept.
                input.InputField.enabled = true;
                input.InputField.IsLocked = false;
            }
        }

        public void ReviewInput()
        {
            foreach (InputProperties input in _inputs)
            {
                // Clears the attached text of every field whose value does not match its result
                // text, including fields whose result text is empty.
                if (!input.CheckInput)
                {
                    input.InputField.AttachedText.text = string.Empty;
                }
            }
        }

        public bool IsFilled()
        {
            foreach(InputProperties input in _inputs)
            {
                if (string.IsNullOrEmpty(input.InputField.Text))
                {
                    return false;
                }
            }

            // Also reached for an empty array, so having no inputs counts as filled.
            return true;
        }

        public void LockInputFields()
        {
            foreach(InputProperties input in _inputs)
            {
                input.InputField.IsLocked = true;
                input.InputField.enabled = false;
            }
        }

        public void UnlockInputFields()
        {
            foreach (InputProperties input in _inputs)
            {
                input.InputField.IsLocked = false;
                // IsLocked is cleared for every field, but hard-locked fields stay disabled.
                if (!input.HardLock)
                {
                    input.InputField.enabled = true;
                }
            }
        }

        /// <summary>
        /// Makes the following checks when given a list of plausible correct answers
        /// - Skips the checks of the InputFields that are not filled
        /// - Checks if each InputField's value matches the same position of any of the given results from the Statement
        /// - Then colors the feedback of each InputField as correct or wrong
        /// @Observation - Good for statements with 2 expected answers only
        /// </summary>
        /// <param name="result">The plausible correct answers</param>
        public void DoubleInputCorrectAnimation(List<Result> result)
        {
            // Each result is cast to OrderedDoubleIntResult, so any other Result type throws here;
            // Find returns null when nothing matches.
            Result checkedResult = result.Find((Result currentResult) =>
            {
                return ((OrderedDoubleIntResult)currentResult).FirstResult == _inputs[0].IntInput;
            });

            CheckIfCorrectIndex(0, checkedResult);

            // The second field is matched on its own, so each field may match a different result:
            // with results (3,4) and (4,3), inputs 3 and 3 are both marked correct.
            checkedResult = result.Find((Result currentResult) =>
            {
                return ((OrderedDoubleIntResult)currentResult).SecondResult == _inputs[1].IntInput;
            });

            CheckIfCorrectIndex(1, checkedResult);


        }

        public void ResetBackgroundColor()
        {
            foreach (InputProperties input in _inputs)
            {
                input.BackgroundImage.color = Color.white;
            }
        }

        private void CheckIfCorrectIndex(int index, Result checkedResult)
        {
            // An empty field gets no colour at all.
            if (string.IsNullOrEmpty(_inputs[index].InputField.Text))
            {
                return;
            }

            if ((!_inputs[index].HardLock || _inputs[index].ForceCorrection) && checkedResult != null)
            {
                _inputs[index].BackgroundImage.color = Color.green;
                if (_inputs[index].CanBeOverwritten)
                {
                    return;
                }

                // Pins the correct answer: HardLock keeps its text on reset, and ForceCorrection
                // lets later checks still colour it.
                _inputs[index].HardLock = true;
                _inputs[index].ForceCorrection = true;
                return;
            }

            // A wrong or unmatched value turns red, unless the field is hard-locked without
            // ForceCorrection.
            if (!_inputs[index].HardLock || _inputs[index].ForceCorrection)
            {
                _inputs[index].BackgroundImage.color = Color.red;
            }
        }

        [Serializable]
        public struct InputProperties
        {
            // Attributes
            [SerializeField] private QuavezoInputField _inputField;
            [SerializeField] private Image _backgroundImage;
            [SerializeField] private TextMeshProUGUI _resultText;
            [SerializeField] private Image _resultBackground;

            // Properties
            public QuavezoInputField InputField { get { return _inputField; } }
            public Image BackgroundImage { get { return _backgroundImage; } }
            public TextMeshProUGUI ResultText { get { return _resultText; } set { _resultText = value; } }
            public Image ResultBackground { get { return _resultBackground; } }
            public int IntInput
            {
                get
                {
                    if (Int32.TryParse(InputField.Text, out int result))
                    {
                        return result;
                    }
                    return 0;
                }
            }
            public bool HardLock { get; set; }
            public bool CanBeOverwritten { get; set; }
            public bool ForceCorrection { get; set; }
            public bool CheckInput
            {
                get
                {
                    if (string.IsNullOrEmpty(ResultText.text))
                    {
                        return false;
                    }

                    // A result text that is not an integer parses to 0, so it matches an input of
                    // 0 or an input that is not a number.
                    Int32.TryParse(ResultText.text, out int result);

                    return IntInput == result;
                }
            }
        }
    }
}
