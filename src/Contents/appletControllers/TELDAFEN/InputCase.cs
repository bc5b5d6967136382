/*
 * Wraps one numeric input field of an operation. When a sub-lines text is assigned, it also draws
 * a row of underscore slots beneath the field, one per allowed character, and recolours them as
 * characters are typed or erased. Start hooks the slot redraw to the shared NumericKeyBoard add
 * and erase events and to the field's value and max-chars events, so every change redraws the
 * slots. It also strips '.' from whichever field the keyboard edits. Setting Text redraws the
 * slots directly.
 */
using Core;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.TELDAFEN
{
    public class InputCase : MonoBehaviour
    {
        /// <summary>
        /// op1, op2 and result are mapped to _inputs[0], [1] and [2] by InputOperation.OnInit;
        /// reminder is backed by its own separate case.
        /// </summary>
        public enum InputId
        {
            op1 = 0,
            op2 = 1,
            result = 2,
            reminder = 3
        }

        public InputId InputType { get; set; }
        [SerializeField] private QuavezoInputField _inputField;
        [SerializeField] private TextMeshProUGUI _subLines;
        [SerializeField] private Image _background;
        public Image Background => _background;
        /// <summary>
        /// Reading forwards the field's text. Writing also redraws the slot row, but only when
        /// _subLines is set, since UpdateCase writes into it.
        /// </summary>
        public string Text 
        {
            get { return _inputField.Text; }
            set
            {
                _inputField.Text = value;
                if (_subLines != null)
                    UpdateCase(_inputField.AttachedText);
            }
        }

        public QuavezoInputField InputField => _inputField;

        public TextMeshProUGUI SubLines => _subLines;

        private const string UNLOCKED_COLOR = "#5880CA";
        private const string LOCKED_COLOR = "#AEB9CE";

        /// <summary>
        /// Slot-redraw handlers are attached only when _subLines exists. The dot-stripping handlers
        /// are attached for every case, so each case strips dots from any field the keyboard
        /// reports, not just its own.
        /// </summary>
        private void Start()
        {
            if(_subLines!=null)
            {
                NumericKeyBoard.Instance.OnNumberAdd += UpdateCase;
                NumericKeyBoard.Instance.OnNumberErased += UpdateCase;
                InputField.OnValueIsModifiedEvent.AddListener(UpdateCase);
                InputField.OnMaxCharsUpdates += UpdateCase;
            }
            
            NumericKeyBoard.Instance.OnNumberErased += RemoveThousandPoint;
            NumericKeyBoard.Instance.OnNumberAdd += RemoveThousandPoint;

        }

        /// <summary>
        /// Removes every '.' from the edited field; for example "1.234" becomes "1234".
        /// </summary>
        private void RemoveThousandPoint(TextMeshProUGUI field)
        {
            field.text=field.text.Replace(".", string.Empty);
        }

        /// <summary>
        /// Events for other fields are ignored. The slot string is rebuilt from scratch each time.
        /// For example, with MaxCharacters 3 and Text "7", slots 1 and 2 (i &lt;= 3 - 1) get
        /// UNLOCKED_COLOR and slot 3 gets LOCKED_COLOR. Slots are joined by single spaces with no
        /// trailing space.
        /// </summary>
        public void UpdateCase(TextMeshProUGUI tmp)
        {
            if (tmp == InputField.AttachedText)
            {
                _subLines.text = string.Empty;
                // Keeps the underline row the same size as the input field it sits under.
                _subLines.gameObject.GetComponent<RectTransform>().sizeDelta = _inputField.GetComponent<RectTransform>().sizeDelta;
                string color;
                for (int i = 1; i <= InputField.MaxCharacters; i++)
                {
                    color = i <= InputField.MaxCharacters - InputField.Text.Length ? UNLOCKED_COLOR : LOCKED_COLOR;
                    _subLines.text += $"<color={color}>_</color>" + (i < InputField.MaxCharacters ? " " : string.Empty);
                }

            }
        }

        /// <summary>
        /// Overload for string-valued events; the argument is ignored and this case's own field is
        /// redrawn.
        /// </summary>
        public void UpdateCase(string tmp)
        {
            UpdateCase(InputField.AttachedText);
        }
    }
}
