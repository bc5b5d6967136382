/*
 * Runs a step-by-step tutorial over the activity as a coroutine. For each entry it shows a help
 * text, lifts the listed canvases to the Max sorting layer and waits for the narration. It then
 * shows a pulsing next button and waits until NextStep sets _nextStep. After the last step it
 * restores the sorting layers, highlights the current category, shows its first statement text and
 * unlocks the options. ActivateButtons and NextStep share _zoomCoroutine and _initialScale: the
 * first starts the pulse, and the second stops it and restores the button's stored scale.
 */
namespace Contents.AppletControllers.A102
{
    public class A102TutorialController : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// One tutorial step: the text id for the help component, the canvases to raise while the
        /// step shows, and the baffle style.
        /// </summary>
        [System.Serializable]
        private struct TutorialTexts
        {
            [UnityEngine.SerializeField] private string _textId;            
            [UnityEngine.SerializeField] private UnityEngine.Canvas[] _objectToActivate;
            [UnityEngine.SerializeField] private Core.UI.Others.UIBaffle.BaffleType _baffleType;
            
            public string Text { get { return _textId; } }
            public UnityEngine.Canvas[] GameObject { get { return _objectToActivate; } }
            public Core.UI.Others.UIBaffle.BaffleType BaffleType { get { return _baffleType; } }
        }

        [UnityEngine.Header("Activity Controller")]
        [UnityEngine.SerializeField] private A102Controller _appletController;

        [UnityEngine.Header("References")]
        [UnityEngine.SerializeField] UnityEngine.GameObject _tutorialImage;
        [UnityEngine.SerializeField] private TutorialTexts[] _tutorialTextsIDs;
        [UnityEngine.SerializeField] private UnityEngine.UI.Button[] _operationButtons;
        [UnityEngine.SerializeField] private UnityEngine.UI.Button _nextStepButton;
        [UnityEngine.SerializeField] UnityEngine.Animator _nextStepButtonAnimator;
        [UnityEngine.SerializeField] private UnityEngine.UI.Button _backgroundButton;
        [UnityEngine.SerializeField] private UnityEngine.Canvas _submitButtonCanvas;

        private bool _nextStep;
        private bool _tutorialPlaying;
        private System.Collections.IEnumerator _zoomCoroutine;
        private UnityEngine.Vector3 _initialScale;
        
        public bool TutorialPlaying { get { return _tutorialPlaying; } }

        public System.Collections.IEnumerator TutorialCoroutine(Core.UI.Components.UIHelpComponentPro helpComponent, MillionaireOperationCategory currentOperationType)
        {
            _tutorialPlaying = true;
            
            // The help and submit canvases stay on the Max layer for the whole tutorial so they
            // sit above the activity.
            helpComponent.Canvas.sortingLayerName = "Max";
            _submitButtonCanvas.sortingLayerName = "Max";
            
            for (int i = 0; i < _tutorialTextsIDs.Length; i++)
            {
                helpComponent.ShowHelpText(_tutorialTextsIDs[i].Text, null, _tutorialTextsIDs[i].BaffleType);
            
                for (int j = 0; j < _tutorialTextsIDs[i].GameObject.Length; j++)
                {
                    _tutorialTextsIDs[i].GameObject[j].sortingLayerName = "Max";
                }
            
                // Waits for the length of the narration clips plus half a second before the child
                // can move on.
                yield return new UnityEngine.WaitForSeconds(helpComponent.Baffle.TargetSoundTranslator.ClipsDuration + 0.5f);
            
                ActivateButtons();
                yield return new UnityEngine.WaitUntil(() => _nextStep);
                // Cleared right away so the next step waits for its own press.
                _nextStep = false;
                for (int j = 0; j < _tutorialTextsIDs[i].GameObject.Length; j++)
                {
                    // Puts this step's canvases back on the Activity layer before the next step
                    // lifts its own.
                    _tutorialTextsIDs[i].GameObject[j].sortingLayerName = "Activity";
                }
            }

            helpComponent.DisableHelpText();
            helpComponent.Canvas.sortingLayerName = "HelpComponent";
            _submitButtonCanvas.sortingLayerName = "UserInterface";

            _tutorialImage.SetActive(false);
            // Hands control back by highlighting the category, showing its first statement text
            // and hiding the next button. _tutorialPlaying is cleared before the options unlock,
            // so later NextStep calls are ignored.
            currentOperationType.StartOperation();
            _appletController.SetStatementText(currentOperationType.StatementID[0]);
            _nextStepButton.gameObject.SetActive(false);

            _tutorialPlaying = false;
            _appletController.LockOptions(false);
            yield return null;
        }

        public void EnableAllOperationButtons()
        {
            for (int i = 0; i < _operationButtons.Length; i++)
            {
                _operationButtons[i].interactable = true;
            }
        }

        public void NextStep()
        {
            // Presses made while no tutorial is running are ignored.
            if (!_tutorialPlaying)
                return;
            
            _nextStep = true;
            _nextStepButton.gameObject.SetActive(false);
            _backgroundButton.interactable = false;
            
            if (_zoomCoroutine != null)
            {
                // Stops the pulse and re-enables the animator. The scale saved in ActivateButtons
                // is then restored so the button does not stay enlarged.
                StopCoroutine(_zoomCoroutine);
            }

            _nextStepButtonAnimator.enabled = true;

            _nextStepButton.transform.localScale = _initialScale;
        }

        private void ActivateButtons()
        {
            _nextStepButton.gameObject.SetActive(true);
            _backgroundButton.interactable = true;
            // The animator is disabled while the pulse runs so it does not overwrite the scale the
            // coroutine sets.
            _nextStepButtonAnimator.enabled = false;
            
            // Creating the iterator runs none of its body, so ZoomCoroutine reads _initialScale
            // only after the next line stores it.
            _zoomCoroutine = ZoomCoroutine();
            _initialScale = _nextStepButton.transform.localScale;
            StartCoroutine(_zoomCoroutine);
        }

        private System.Collections.IEnumerator ZoomCoroutine()
        {
            // Gives the child four seconds before the button starts pulsing.
            yield return new UnityEngine.WaitForSeconds(4f);
            
            while (true)
            {
                float t = 0;
                var initialScale = _initialScale;
                var targetScale = _initialScale;
                while (t < 1)
                {
                    // t grows by frame time, so each half of the pulse lasts about a second. The
                    // button grows to 1.15 times the stored scale and then returns to it; e.g.
                    // scale 1 peaks near 1.15.
                    _nextStepButton.transform.localScale = UnityEngine.Vector3.Lerp(initialScale, initialScale*1.15f, t);
                    t += UnityEngine.Time.deltaTime;
                    yield return null;
                }

                t = 0;
                initialScale = _nextStepButton.transform.localScale;
                while (t < 1)
                {
                    _nextStepButton.transform.localScale = UnityEngine.Vector3.Lerp(initialScale, targetScale, t);
                    t += UnityEngine.Time.deltaTime;
                    yield return null;
                }
            }
        }
    }
}
