/*
 * Animates a TMP input field and its colours. On select and deselect it picks an Animator trigger
 * based on whether the field text is empty. The Animator in turn calls the public event methods,
 * which recolour the placeholder and bottom line. Start wires the listeners and applies the
 * configured colours. OnEnable strips zero-width spaces from the display text and fires the
 * with-text trigger if any text remains.
 */
using MyBox;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace EvviVel
{
    public class AlleraAnimatedInput : MonoBehaviour
    {
        /// <summary>
        /// Trigger names passed to the Animator; they must match its parameter names exactly.
        /// </summary>
        private const string START_WRITING = "StartWriting";
        private const string WRITING = "Writing";
        private const string REMOVE_TEXT = "RemoveText";
        private const string WITH_TEXT = "WithText";

        [SerializeField] private TMP_InputField _inputField;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private TextMeshProUGUI _placeholder;
        [SerializeField] private Image _bottomLine;
        [SerializeField] private Animator _inputAnimator;

        [Header("Colors")]
        [SerializeField] private Color _textFontColor;
        [SerializeField] private Color _caretColor;
        [SerializeField] private Color _selectionColor;
        [SerializeField] private Color _placeholderFontColor;
        [SerializeField] private Color _placeholderActiveFontColor;
        [SerializeField] private Color _bottomLineColor;
        [SerializeField] private Color _bottomLineSelectedColor;

        public TMP_InputField InputField => _inputField;
        public TextMeshProUGUI Text => _text;
        public TextMeshProUGUI Placeholder => _placeholder;
        public Image BottomLine => _bottomLine;
        public Animator InputAnimator => _inputAnimator;

        public Color TextFontColor => _textFontColor;
        public Color CaretColor => _caretColor;
        public Color SelectionColor => _selectionColor;
        public Color PlaceholderFontColor => _placeholderFontColor;
        public Color PlaceholderActiveFontColor => _placeholderActiveFontColor;
        public Color BottomLineColor => _bottomLineColor;
        public Color BottomLineSelectedColor => _bottomLineSelectedColor;

        #region Animator Events
        /// <summary>
        /// Receives the field text from onSelect. Null or empty text picks START_WRITING; otherwise
        /// WRITING is used.
        /// </summary>
        public void InputOnSelect(string input)
        {
            InputAnimator.SetTrigger(input.IsNullOrEmpty() ? START_WRITING : WRITING);
        }

        public void InputOnDeselect(string input)
        {
            // On leaving the field, empty text picks REMOVE_TEXT and any text picks WITH_TEXT.
            InputAnimator.SetTrigger(input.IsNullOrEmpty() ? REMOVE_TEXT : WITH_TEXT);
        }

        public void WritingEvent()
        {
            // Switches to the active placeholder and bottom-line colours while the field is being
            // edited.
            Placeholder.color = PlaceholderActiveFontColor;
            BottomLine.color = BottomLineSelectedColor;
        }

        public void WithTextEvent()
        {
            // Sets the same resting colours as NormalEvent; both exist so different animator
            // states can restore them.
            Placeholder.color = PlaceholderFontColor;
            BottomLine.color = BottomLineColor;
        }

        public void NormalEvent()
        {
            Placeholder.color = PlaceholderFontColor;
            BottomLine.color = BottomLineColor;
        }
        #endregion

        private void Start()
        {
            // Listeners are added once in Start and never removed, so disabling and re-enabling
            // the object does not duplicate them.
            InputField.onSelect.AddListener(InputOnSelect);
            InputField.onDeselect.AddListener(InputOnDeselect);

            SetColors();
        }

        private void OnEnable()
        {
            // Removes zero-width spaces (U+200B) and writes the stripped text back, so text made
            // only of them counts as empty and does not fire WITH_TEXT.
            Text.SetText(Text.text.Replace("\u200B", ""));
            if (!string.IsNullOrEmpty(Text.text))
            {
                InputAnimator.SetTrigger(WITH_TEXT);
            }
        }

        private void SetColors()
        {
            // Applies the configured colours once; the placeholder and bottom line get the same
            // resting colours as NormalEvent.
            Text.color = TextFontColor;
            InputField.caretColor = CaretColor;
            InputField.selectionColor = SelectionColor;
            Placeholder.color = PlaceholderFontColor;
            BottomLine.color = BottomLineColor;
        }
    }
}
