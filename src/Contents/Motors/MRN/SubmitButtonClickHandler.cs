/*
 * Tracks whether submit was pressed since the last reset. The controller sets it on submit and
 * clears it on each statement and after help.
 */
namespace Contents.Motors.MRN
{
    public class SubmitButtonClickHandler
    {
        public bool HasButtonBeenClicked { get; private set; } = false;
        
        public void ResetHandler()
        {
            HasButtonBeenClicked = false;
        }

        public void OnButtonClicked()
        {
            HasButtonBeenClicked = true;
        }
    }
}
