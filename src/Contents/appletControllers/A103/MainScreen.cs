/*
 * A division screen that adds a help panel showing the dividend written as a sum.
 * BuildDecomposition parses a text such as "48 = 40 + 8", clears the old pieces, and spawns one
 * text field for the left side, one per term and one per plus sign. ShowDecomposition then fades
 * the panel in and raises OnDecompositionIsSetted when the fade ends. ResetScreen also clears the
 * panel, and the tutorial methods tie selection of the remainder input to OnReminderInputSelected.
 */
using Definitions;
using static Definitions.General;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Contents.AppletControllers.A103
{
    public class MainScreen : ScreenDivision
    {
        //Attributes***********************************************************
        [Header("MainScreen Atributes")]
        #region HelpSystem
        [SerializeField] private GameObject _decompositionBlock;
        [SerializeField] private Transform _decompositionParent;
        [SerializeField] private TextMeshProUGUI _decompositionPrefabText;
        [SerializeField] private CanvasGroup _decompositionCanvas;
        [SerializeField] private Image _decompositionBorder;
        #endregion

        public event VoidDelegate OnDecompositionIsSetted;
        public List<int> DecompositionValues { get; private set; } = new List<int>();
        public GameObject DecompositionBlock => _decompositionBlock;
        public List<TextMeshProUGUI> DecompositionValuesFields { get; private set; } = new List<TextMeshProUGUI>();
        public string CorrectDecompositionText { get; private set; }

        public void BuildDecomposition(string decomposition)
        {
            #region HelpSystem
            // Clearing first keeps DecompositionValues and the field list from piling up across
            // calls.
            ResetDecoposition();

            DecompositionValues = A103Utils.GetValuesFromString(decomposition);

            List<TextMeshProUGUI> textFields = new List<TextMeshProUGUI>();

            var dividendField = Instantiate(_decompositionPrefabText.gameObject, _decompositionParent).GetComponent<TextMeshProUGUI>();
            // The left side comes from Dividend, not from the text before '=', so InitDivision
            // must already hold the matching numbers.
            dividendField.text = Dividend + " = ";
            textFields.Add(dividendField);


            for (int i = 0; i < DecompositionValues.Count; i++)
            {
                var decField = Instantiate(_decompositionPrefabText.gameObject, _decompositionParent).GetComponent<TextMeshProUGUI>();
                decField.text = DecompositionValues[i].ToString();
                // Only the number fields are kept here, in the same order as DecompositionValues;
                // the dividend field and the plus signs stay in the local list.
                DecompositionValuesFields.Add(decField);
                textFields.Add(decField);

                // A plus sign goes only between terms, so values 40 and 8 spawn the fields "48 =
                // ", "40", "+" and "8".
                if (i < DecompositionValues.Count - 1)
                {
                    TextMeshProUGUI field = Instantiate(_decompositionPrefabText.gameObject, _decompositionParent).GetComponent<TextMeshProUGUI>();
                    field.text = "+";
                    textFields.Add(field);
                }
            }


            // The parts are joined with no added spaces, giving "48 = 40+8", so the spacing can
            // differ from the input text.
            var txt = string.Empty;
            foreach (var field in textFields)
                txt += field.text;

            Debug.Log("decomposition: " + txt);
            CorrectDecompositionText = txt;
            #endregion
        }

        public void ShowDecomposition()
        {
            // Alpha is zeroed before the block is activated so it does not show at full opacity
            // for a frame.
            _decompositionCanvas.alpha = 0;
            DecompositionBlock.SetActive(true);
            StartCoroutine(FadeCoroutine());
        }

        public override void ShowDivision(DivisionFormat format)
        {
            base.ShowDivision(format);
            // The Full layout hides the help block.
            if (format == DivisionFormat.Full)
                DecompositionBlock.SetActive(false);
        }

        IEnumerator FadeCoroutine()
        {
            _decompositionCanvas.alpha = 0;
            _decompositionBorder.enabled = false;

            // Alpha rises by 0.01 per frame, about 80 frames, then snaps from 0.8 to 1. The border
            // turns on only after the first frame has passed.
            while (_decompositionCanvas.alpha < 0.8f)
            {
                _decompositionCanvas.alpha += 0.01f;
                yield return null;

                if (!_decompositionBorder.enabled)
                    _decompositionBorder.enabled = true;
            }
            _decompositionCanvas.alpha = 1;
            OnDecompositionIsSetted?.Invoke();
        }


        public override void ResetScreen()
        {
            base.ResetScreen();
            ResetDecoposition();
        }

        void ResetDecoposition()
        {
            foreach (Transform child in _decompositionParent)
                Destroy(child.gameObject);

            DecompositionValuesFields.Clear();
            DecompositionValues.Clear();

            // Forces the layout to refresh right after the children are marked for destruction.
            Canvas.ForceUpdateCanvases();
        }

        public override void Help()
        {
            base.Help();

            // Base Help moves a wrong quotient into the placeholder; clearing it here means this
            // screen shows no earlier quotient.
            _quotientField.InputField.Placeholder.AttachedText.text = string.Empty;
        }
        /// <summary>
        /// The base ResetScreen also removes this listener.
        /// </summary>
        public void TutorialReminderAddEvent()
        {
            ReminderInput.InputField.OnSelectEvent.AddListener(ReminderSelected);
        }

        public void TutorialReminderRemoveEvent()
        {
            ReminderInput.InputField.OnSelectEvent.RemoveListener(ReminderSelected);
        }
    }
}
