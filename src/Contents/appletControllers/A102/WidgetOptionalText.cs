/*
 * Wraps an optional label and a SquareRoot widget. Text reads and writes the label directly.
 * SetSquareRoot blanks that label, hands the operation's operandA to the SquareRoot and then shows
 * its GameObject.
 */
using Contents.Motors.Commons;
using TMPro;
using UnityEngine;

namespace Contents.AppletControllers.A102
{
    public class WidgetOptionalText : MonoBehaviour
    {
        #region Serialized Fields

        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private SquareRoot _squareRoot;

        #endregion

        #region Public Properties

        public string Text
        {
            get => _text.text;
            set => _text.text = value;
        }

        #endregion

        #region Public Methods

        public void SetSquareRoot(A102StatementGenerator.Operation operation)
        {
            Text = "";
            _squareRoot.SetNumber(operation.operandA);
            _squareRoot.gameObject.SetActive(true);
        }

        #endregion
    }
}
