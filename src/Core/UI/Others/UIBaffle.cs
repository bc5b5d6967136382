namespace Core.UI.Others {
    using Core.TranslationModule.Components;
    using TMPro;
    using UnityEngine;

    /// <summary>
    /// Handles the horizontal and vertical baffles and their translators
    /// </summary>
    public class UIBaffle : MonoBehaviour {
        /// <summary>
        /// Baffle type. Select the current baffle type to manage
        /// </summary>
        public enum BaffleType {
            vertical = 0,
            horizontal = 1
        };

        /// <summary>
        /// Current baffle type
        /// </summary>
        private BaffleType _currentType = BaffleType.horizontal;

        /// <summary>
        /// Horizontal baffle
        /// </summary>
        [SerializeField] private UIAutosizeComponent _horizontalBaffle;

        /// <summary>
        /// Vertical baffle
        /// </summary>
        [SerializeField] private UIAutosizeComponent _verticalBaffle;

        /// <summary>
        /// Horizontal baffle translator component
        /// </summary>
        private TextTranslator _horizontalBaffleTranslator;

        /// <summary>
        /// Vertical baffle translator component
        /// </summary>
        private TextTranslator _verticalBaffleTranslator;

        /// <summary>
        /// Horizontal baffle sound translator component
        /// </summary>
        private SoundTranslator _horizontalBaffleSoundTranslator;
        
        /// <summary>
        /// Vertical baffle sound translator component
        /// </summary>
        private SoundTranslator _verticalBaffleSoundTranslator;

        /// <summary>
        /// Get/Set the current baffle type
        /// </summary>
        public BaffleType CurrentType {
            // Changing the type does not change visibility; call ManageVisibility afterwards to
            // swap the shown baffle.
            get { return _currentType; }
            set { _currentType = value; }
        }

        /// <summary>
        /// Get the currentText field
        /// </summary>
        public TextMeshProUGUI TextField {
            get {
                if (_currentType == BaffleType.horizontal) {
                    return _horizontalBaffle.Text;
                }

                return _verticalBaffle.Text;
            }
        }

        /// <summary>
        /// Returns the TextTranslator of the current active baffle
        /// </summary>
        public TextTranslator TargetTextTranslator {
            get {
                return _currentType == BaffleType.horizontal ? _horizontalBaffleTranslator : _verticalBaffleTranslator;
            }
        }
        
        /// <summary>
        /// Returns the SoundTranslator of the current active baffle
        /// </summary>
        public SoundTranslator TargetSoundTranslator {
            get {
                return _currentType == BaffleType.horizontal ? _horizontalBaffleSoundTranslator : _verticalBaffleSoundTranslator;
            }
        }

        /// <summary>
        /// Manage the visibility of the baffles
        /// </summary>
        /// <param name="show">If true shows the current active baffle, otherwise it will hide itself</param>
        public void ManageVisibility(bool show) {
            // The baffle that is not current is picked as the opposite of the current type, so
            // exactly one of the two is the target of each call.
            UIAutosizeComponent lCurrentBaffle = _currentType == BaffleType.horizontal ? _horizontalBaffle : _verticalBaffle;
            UIAutosizeComponent otherBaffle = _currentType != BaffleType.horizontal ? _horizontalBaffle : _verticalBaffle;

            // Showing hides the other baffle so only one layout is ever visible after a show;
            // hiding touches only the current one, so the other keeps whatever state it had.
            if(show)
            {
                lCurrentBaffle.Show();
                otherBaffle.Hide();
            }
            else
            {
                lCurrentBaffle.Hide();
            }
        }

        /// <summary>
        /// Sets the text field of the current active baffle, doesn't autosize it nor plays the translation sound
        /// </summary>
        public void SetTextTranslatorImmediate(string textId, string[] parameters) {
            // Goes through TargetTextTranslator, so CurrentType must be set before this call or
            // the text lands in the other baffle.
            TargetTextTranslator.SetImmediate(textId, parameters);
        }

        /// <summary>
        /// Gets the translators components
        /// </summary>
        private void Awake()
        {
            //Gets the text translators
            _horizontalBaffleTranslator = _horizontalBaffle.GetComponent<TextTranslator>();
            // The translators are cached once here; both baffles must carry a TextTranslator and a
            // SoundTranslator, otherwise the Target properties return null.
            _horizontalBaffleSoundTranslator = _horizontalBaffle.GetComponent<SoundTranslator>();
            _verticalBaffleSoundTranslator = _verticalBaffle.GetComponent<SoundTranslator>();
            _verticalBaffleTranslator = _verticalBaffle.GetComponent<TextTranslator>();
        }
    }
}
