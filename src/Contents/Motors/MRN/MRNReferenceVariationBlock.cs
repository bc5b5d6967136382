/*
 * Sample variation block. Each statement picks an integer from 10 to 100, shows a text hint, and
 * expects that number in a SingleValue input. It has two steps and two helps, a SoloBubbles
 * background, and no hyper steps. Wrong answers flash the input and clear it. Solve shows the
 * answer and then raises OnVariationSolved through the base class.
 */
using Contents.Motors.Shared;
using TMPro;
using UnityEngine;
using Utils;

namespace Contents.Motors.MRN
{
    public class MRNReferenceVariationBlock : MRNVariationBlock
    {
        private readonly BackgroundConfiguration _backgroundConfiguration = 
            new BackgroundConfiguration(BackgroundConfiguration.CompositionType.SoloBubbles);
        
        private readonly StepsConfiguration _stepsConfiguration = new StepsConfiguration(STEPS, HELPS);

        /// <summary>
        /// A null parameter list means the statement text S53 has no parameters to fill in.
        /// </summary>
        private readonly StatementText _statementText = new StatementText(TEXT_ID, null);
        
        private readonly InterfaceConfiguration _interfaceConfiguration = new InterfaceConfiguration(false);

        private const int STEPS = 2;
        private const int HELPS = 2;
        private const string TEXT_ID = "S53";
        private SingleValueInput _input;
        private int _result;

        private TextMeshProUGUI _textMesh;
        
        /// <summary>
        /// The text is created before base.OnVariationInit, because the base invokes the loaded
        /// callback. That callback leads to Generate, which writes to _textMesh.
        /// </summary>
        protected override void OnVariationInit()
        {
            InstantiateText();
            base.OnVariationInit();
        }
        public override InterfaceConfiguration ConfigureInterface()
        {
            return _interfaceConfiguration;
        }

        public override BackgroundConfiguration ConfigureBackground()
        {
            return _backgroundConfiguration;
        }

        public override MRNInputHandler.InputType ConfigureInput()
        {
            return MRNInputHandler.InputType.SingleValue;
        }

        public override void OnInputConfigured(MRNInput input)
        {
            // The cast assumes ConfigureInput returned SingleValue. The controller calls this for
            // every statement, so Initialize also runs every time.
            _input = ((SingleValueInput)input);
            _input.Initialize();
        }

        public override StepsConfiguration ConfigureSteps()
        {
            return _stepsConfiguration;
        }

        public override StatementText SetStatementText()
        {
            return _statementText;
        }
        
        public override void Generate()
        {
            int min = 10;
            int max = 100;
            // Random.Range(10, 101) gives 10 to 100 inclusive. For example, a result of 42 shows
            // "between 41 and 43".
            _result = Random.Range(min, max + 1);
            UpdateText($"The result is in between {_result - 1} and {_result + 1}");
            _input.InputField.ManualSelect();
        }
        
        public override bool IsInputCorrect()
        {
            // An empty field counts as wrong before any parsing is attempted.
            if (string.IsNullOrEmpty(_input.InputField.AttachedText.text))
                return false;
            
            return int.Parse(_input.Text) == _result;
        }

        public override void OnIncorrectResult()
        {
            _input.TriggerAnimation(SingleValueInput.AnimationType.Incorrect, OnEvaluateInputIncorrect);
        }

        /// <summary>
        /// This runs after the incorrect color animation. The base call raises the finish event
        /// that the controller is waiting for to unlock.
        /// </summary>
        private void OnEvaluateInputIncorrect()
        {
            ClearInput();
            _input.InputField.ManualSelect();
            ResetInputColor();
            base.OnIncorrectResult();
        }
        
        public override void Solve()
        {
            UpdateText($"THE RESULT WAS {_result}");
            _input.TextField = UtilFunctions.NumberToString(_result);
            // base.Solve runs only after the correct animation, so OnVariationSolved reaches the
            // controller after the color change.
            _input.TriggerAnimation(SingleValueInput.AnimationType.Correct, base.Solve);
        }

        public override void Help(bool calledByHelper)
        {
            // The first step gets one hint text and any later step gets the other. The base call
            // then raises the finish event.
            if (MotorController.CurrentStep == 1)
            {
                UpdateText($"The result is either {-1} or {_result}");
            }
            else
            {
                UpdateText($"The result is between {_result} and {_result}. Go figure");
            }
            
            base.Help(calledByHelper);
        }

        /// <summary>
        /// The manager calls this before each new statement after the first, to clear the text, the
        /// input and its color.
        /// </summary>
        public override void Reset()
        {
            UpdateText(string.Empty);
            ClearInput();
            ResetInputColor();
        }

        private void UpdateText(string text)
        {
            // _textMesh exists only after OnVariationInit.
            _textMesh.text = text;
        }

        private void InstantiateText()
        {
            // The text object is created once per variation init, as a child of the 2D display
            // zone.
            _textMesh = Object.Instantiate(Dependencies.TextTemplate, Dependencies.DisplayZone).GetComponent<TextMeshProUGUI>();
            _textMesh.color = Color.black;
        }

        private void ClearInput()
        {
            _input.ResetText();
        }

        private void ResetInputColor()
        {
            _input.InputImage.color = Color.white;
        }
    }
}
