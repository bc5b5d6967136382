/*
 * One row of the rules menu, holding three number fields for a rule's start, end and step. Each
 * edit is parsed and, when it is a single number in range, reported to RulesCreatorMenu along with
 * this row's index. SetRule and SetText copy a rule into the fields, and ResetRule restores 0, 0,
 * 1 and hides the row.
 */
using UnityEngine;
namespace Contents.Widgets.NumericGrid
{
    public class RuleReferencesManager : MonoBehaviour
    {
        [SerializeField] private QuavezoInputField _initalNumberInput;
        [SerializeField] private QuavezoInputField _endingNumberInput;
        [SerializeField] private QuavezoInputField _offsetNumberInput;
        /// <summary>
        /// This row's key in RulesCreatorMenu's rule dictionary and its position in that menu's row
        /// array.
        /// </summary>
        [SerializeField] private int _ruleIndex;

        /// <summary>
        /// A struct copy: changing it does not touch the menu's dictionary entry.
        /// </summary>
        private NumericGridLayoutController.Rule _rule;
        public NumericGridLayoutController.Rule Rule
        {
            get { return _rule; }
            set { _rule = value; }
        }

        public void SetRule(NumericGridLayoutController.Rule rule)
        {
            _rule = rule;
            SetText();
        }

        public void ResetRule()
        {
            // The struct is cleared first, then the step is set to 1 so that a reset row never
            // shows a step of 0.
            this._rule = default;
            _rule._startingNum = 0;
            _rule._endingNum = 0;
            _rule._offsetJump = 1;
            SetText();
            // Hiding the row marks it as free for RulesCreatorMenu.FindUnusedRule to reuse.
            gameObject.SetActive(false);
        }

        public void SetText()
        {
            _initalNumberInput.Text = _rule._startingNum.ToString();
            _endingNumberInput.Text = _rule._endingNum.ToString();
            _offsetNumberInput.Text = _rule._offsetJump.ToString();
        }

        public void Awake()
        {
            // Listeners are added in Awake, so they are in place before the menu fills any row.
            _initalNumberInput.OnValueIsModifiedEvent.AddListener(InitialNumberIsModified);
            _endingNumberInput.OnValueIsModifiedEvent.AddListener(EndingNumberIsModified);
            _offsetNumberInput.OnValueIsModifiedEvent.AddListener(OffsetNumberIsModified);
        }


        private void InitialNumberIsModified(string text)
        {
            int lastNumber = -1;
            // Text with a comma is ignored, so a value like "1,5" sends nothing.
            if (text.Split(',').Length > 1)
            {
                return;
            }
            lastNumber = IntParseFast(text);
            // The start may be 0; an empty field parses to 0 and is also forwarded.
            if (lastNumber >= 0 )
                RulesCreatorMenu.Instance.FirstNumberModified(lastNumber, _ruleIndex);
        }
        private void EndingNumberIsModified(string text)
        {
            int lastNumber = -1;
            if (text.Split(',').Length > 1)
            {
                return;
            }
            lastNumber = IntParseFast(text);

            // End and step must be above 0, so an empty field or a 0 is dropped here.
            if (lastNumber > 0)
                RulesCreatorMenu.Instance.EndingNumberModified(lastNumber, _ruleIndex);
        }
        private void OffsetNumberIsModified(string text)
        {
            int lastNumber = -1;
            if (text.Split(',').Length > 1)
            {
                return;
            }
            lastNumber = IntParseFast(text);

            if (lastNumber > 0)
                RulesCreatorMenu.Instance.OffsetNumberModified(lastNumber, _ruleIndex);
        }
        /// <summary>
        /// Builds the number one digit at a time: "125" gives 1, then 12, then 125. An empty string
        /// gives 0.
        /// </summary>
        private int IntParseFast(string text)
        {
            int value = 0;
            for (int i = 0; i < text.Length; ++i)
                value = value * 10 + (text[i] - '0');
            return value;
        }
    }
}
