/*
 * Keeps the rules being edited in the rule-creation menu, up to four, and mirrors each change to
 * the grid layout. Rows send start, end and step edits here by index; ParametersModified checks
 * them, builds a new rule in that row's colour and asks the layout to replace the old one. NewRule
 * and DeleteRule add or remove a rule in the layout, in the dictionary and on a row at once, and
 * ResetMenu clears them all.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Contents.Widgets.NumericGrid
{
    public class RulesCreatorMenu : MonoBehaviour
    {
        /// <summary>
        /// Largest start or end number accepted by ParametersModified.
        /// </summary>
        [SerializeField] private int _highestPossibleNumber = 999;
        [SerializeField] private Button _closeKeyboardButton;
        [SerializeField] private RuleReferencesManager[] _rulesOptions;
        [SerializeField] private NumericGridLayoutController.Rule _defaultRule;
        /// <summary>
        /// Colour for each row index, applied to a rule only on its first accepted edit.
        /// </summary>
        [SerializeField] private Color[] _rulesColors = new Color[5]; 
        /// <summary>
        /// Active rules keyed by row index; a key is present only while its row shows a rule.
        /// </summary>
        Dictionary<int, NumericGridLayoutController.Rule> _rules = new Dictionary<int, NumericGridLayoutController.Rule>();
        public static RulesCreatorMenu Instance => _instance;
        public NumericGridLayoutController.Rule DefaultRule => _defaultRule;
        private static RulesCreatorMenu _instance;
        private void Awake()
        {
            _instance = this;
            // The close-keyboard button is wired to the keyboard singleton, so NumericKeyBoard
            // must already exist when this Awake runs.
            _closeKeyboardButton.onClick.AddListener(NumericKeyBoard.Instance.CloseAnimatedNumericKeyboard);
        }

        public void ParametersModified(int firstNumber, int endingNumber, int offsetNumber, int index)
        {
            // An XOR is 0 only when both sides match, so a sum of 0 means nothing changed and the
            // edit is skipped. For example, stored start 1 against new start 2 gives 1 ^ 2 = 3, so
            // the edit goes ahead.
            if (((_rules[index]._startingNum ^ firstNumber) +
                (_rules[index]._endingNum ^ endingNumber) +
                (_rules[index]._offsetJump ^ offsetNumber)) > 0)
            {
                if (firstNumber <= _highestPossibleNumber && endingNumber <= _highestPossibleNumber)
                {
                    // Start and end are accepted when they differ or when both are 0: 5 and 5 is
                    // dropped, while 0 and 0 or 3 and 8 go ahead.
                    if ((firstNumber == endingNumber) && (firstNumber == 0 && firstNumber == endingNumber) || firstNumber != endingNumber)
                    {
                        NumericGridLayoutController.Rule newRule;
                        // The row's rule before the edit, so the layout can find and replace it.
                        NumericGridLayoutController.Rule oldRule = _rulesOptions[index].Rule;
                        newRule._startingNum = firstNumber;
                        newRule._endingNum = endingNumber;
                        newRule._offsetJump = offsetNumber;
                        // The row's colour is applied here, which replaces the default rule's
                        // colour on the first accepted edit.
                        newRule._ruleColor = _rulesColors[index];

                        _rulesOptions[index].Rule = newRule;
                        _rules[index] = newRule;
                        // Row, dictionary and layout are all updated together, so they hold the
                        // same rule.
                        NumericGridLayoutController.Instance.ModifyExistingRule(_rules[index], oldRule);
                    }
                }

            }

        }

        public void FirstNumberModified(int firstNum, int index)
        {
            // Also bails when the index is past the last row, before the key lookup.
            if (_rules.Count == 0 || index >= _rulesOptions.Length)
            {
                return;
            }
            // Unchanged values are read back from the stored rule, so only the edited field
            // differs.
            if (_rules.ContainsKey(index))
            {
                ParametersModified(firstNum, _rules[index]._endingNum, _rules[index]._offsetJump, index);
            }
        }
        public void EndingNumberModified(int endNum, int index)
        {
            if (_rules.Count == 0 || index >= _rulesOptions.Length)
            {
                return;
            }
            if (_rules.ContainsKey(index))
            {
                ParametersModified(_rules[index]._startingNum, endNum, _rules[index]._offsetJump, index);
            }
        }
        public void OffsetNumberModified(int offset, int index)
        {
            if (_rules.Count == 0 || index >= _rulesOptions.Length)
            {
                return;
            }
            if (_rules.ContainsKey(index))
            {
                // The step is checked again here, so an offset of 0 or less is never passed on.
                if (offset > 0)
                    ParametersModified(_rules[index]._startingNum, _rules[index]._endingNum, offset, index);
            }
        }
        public void ResetMenu()
        {
            // The layout's rules are not removed here; this clears only the menu and its rows.
            _rules.Clear();
            for (int i = 0; i < _rulesOptions.Length; i++)
            {
                _rulesOptions[i].ResetRule();
            }
        }
        public void NewRule()
        {
            // No more than four rules are added; further calls do nothing.
            if (_rules.Count >= 4)
            {
                return;
            }
            int index = FindUnusedRule();

            // The layout gets the default rule first, then the dictionary and the chosen row
            // record it.
            NumericGridLayoutController.Instance.NewRule(_defaultRule);
            this._rules.Add(index, _defaultRule);
            _rulesOptions[index].SetRule(_defaultRule);
            // Moving the row to the end of its parent lists the new rule after the existing ones.
            _rulesOptions[index].transform.SetAsLastSibling();
            _rulesOptions[index].gameObject.SetActive(true);
        }
        public void DeleteRule(int index)
        {
            if (index >= _rulesOptions.Length || index < 0)
            {
                return;
            }
            // The layout removes the rule the row holds, before the dictionary entry goes.
            NumericGridLayoutController.Instance.DeleteExistingRule(_rulesOptions[index].Rule);
            // The row is hidden only when its key was present, which frees it for FindUnusedRule.
            if (_rules.Remove(index))
            {
                _rulesOptions[index].gameObject.SetActive(false);
            }

             
        }
        
        int FindUnusedRule()
        {
            // Rows are checked from index 0 up to the second to last; the first hidden one is
            // reused and -1 is returned when none is hidden.
            for (int i = 0; i < _rulesOptions.Length - 1; i++)
            {
                if (!_rulesOptions[i].gameObject.activeSelf)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
