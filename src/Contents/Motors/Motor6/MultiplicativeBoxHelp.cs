/*
 * Keeps references to a left and a top text label and replaces their text on request.
 */
using TMPro;
using UnityEngine;

namespace Contents.Motors.Motor6
{
    public class MultiplicativeBoxHelp : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _leftText; 

        [SerializeField]
        private TextMeshProUGUI _topText; 

        public void SetLeftText(string newText)
        {
            _leftText.text = newText; 
        }

        public void SetTopText(string newText)
        {
            _topText.text = newText; 
        }
    }
}
