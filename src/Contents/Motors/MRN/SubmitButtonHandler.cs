/*
 * Shows or hides the submit button object. It starts hidden when constructed and at each new
 * statement. After that, the controller's Update shows it only while the current input is filled.
 */
using UnityEngine;

namespace Contents.Motors.MRN
{
    public class SubmitButtonHandler
    {
        private readonly GameObject _submitButton;

        public SubmitButtonHandler(GameObject submitButton)
        {
            _submitButton = submitButton;
            ForceInitialState();
        }
        
        public void ForceInitialState()
        {
            _submitButton.SetActive(false);
        }

        public void UpdateSubmitActiveState(bool newState)
        {
            _submitButton.SetActive(newState);
        }
    }
}
