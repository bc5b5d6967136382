/*
 * A mental division exercise. Init creates a text display and picks a parameter set for the
 * current variation from a table keyed by variation number. Generate calls Generate on that set
 * and shows "dividend : divisor = ?". IsInputCorrect compares the typed integer with the quotient.
 * Solve writes the answer, then hands off to the base after the correct animation. Help shows one
 * of two texts depending on the current step, and Reset picks a new parameter set.
 */
using Core.TranslationModule.Components;
using Core.UI.Others;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.Motors.MRN
{
    public class A100VariationBlock : MRNVariationBlock
    {
        private const string SOLVE_MENTAL_DIVISION_STATEMENT_ID = "S2175";
        private const string FIRST_HELP_STEP_ID = "C217";
        private const string SECOND_HELP_STEP_ID = "C218";

        private readonly Shared.InterfaceConfiguration _interfaceConfiguration = new Shared.InterfaceConfiguration(false);
        private readonly Shared.BackgroundConfiguration _backgroundConfiguration = new Shared.BackgroundConfiguration(Shared.BackgroundConfiguration.CompositionType.SoloBubbles);

        private MRNInputHandler.InputType _inputType;

        private readonly Shared.StepsConfiguration _stepsConfiguration = new Shared.StepsConfiguration(2, 2);
        private readonly Shared.StatementText _statementText = new Shared.StatementText(SOLVE_MENTAL_DIVISION_STATEMENT_ID);

        private SingleValueInput _input;

        /// <summary>
        /// Candidate parameter sets per variation. Variation 719 has two, so each pick chooses
        /// between them. Looking up a variation missing from this table throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<int, List<A100Parameters>> _parameters = new Dictionary<int, List<A100Parameters>>()
        {
            { 470, new List<A100Parameters> { new A100Parameters(new A100Parameters.Range(2, 12), new A100Parameters.Range(2, 10), 1) } },
            { 480, new List<A100Parameters> { new A100Parameters(new A100Parameters.Range(2, 12), new A100Parameters.Range(2, 10), 10) } },
            { 481, new List<A100Parameters> { new A100Parameters(new A100Parameters.Range(2, 12), new A100Parameters.Range(2, 10), 100) } },
            { 719, new List<A100Parameters> {
                    new A100Parameters(new A100Parameters.Range(2, 12), new A100Parameters.Range(2, 10), 1),
                    new A100Parameters(new A100Parameters.Range(2, 12), new A100Parameters.Range(2, 10), 10) } }
        };

        private A100Parameters _selectedParameter;
        private TextMeshProUGUI _textMesh;

        protected override void OnVariationInit()
        {
            InstantiateText();

            // The integer Random.Range excludes its upper bound, so the index lies between 0 and
            // Count - 1. For 719 it is 0 or 1. The text and the parameter set are ready before
            // base.OnVariationInit runs.
            _selectedParameter = _parameters[MotorController.CurrentVariation][UnityEngine.Random.Range(0, _parameters[MotorController.CurrentVariation].Count)];

            base.OnVariationInit();
        }

        public override Shared.InterfaceConfiguration ConfigureInterface() => _interfaceConfiguration;

        public override Shared.BackgroundConfiguration ConfigureBackground() => _backgroundConfiguration;

        public override MRNInputHandler.InputType ConfigureInput() => _inputType;

        public override Shared.StepsConfiguration ConfigureSteps() => _stepsConfiguration;


        public override Shared.StatementText SetStatementText() => _statementText;

        public override void OnInputConfigured(MRNInput input)
        {
            _input = (SingleValueInput)input;
            _input.Initialize(3, false, 3);
        }

        public override void Generate()
        {
            _selectedParameter.Generate();

            // With Dividend 84 and Divisor 7, this shows 84 : 7 = ? after NumberToString
            // formatting.
            _textMesh.text = Utils.UtilFunctions.NumberToString(_selectedParameter.Dividend) + " : " + Utils.UtilFunctions.NumberToString(_selectedParameter.Divisor) + " = ?";

            _input.InputField.ManualSelect();
        }

        public override bool IsInputCorrect()
        {
            // An empty field is rejected here, before int.Parse, which would throw on an empty
            // string.
            if (_input.InputField.IsNullOrEmpty)
                return false;

            // For 84 : 7, typing 12 passes because it equals Quotient.
            return int.Parse(_input.Text) == _selectedParameter.Quotient;
        }

        public override void OnIncorrectResult()
        {
            // The base OnIncorrectResult is deferred until the incorrect animation finishes,
            // through OnEvaluateInputIncorrect.
            _input.TriggerAnimation(SingleValueInput.AnimationType.Incorrect, OnEvaluateInputIncorrect);
        }

        /// <summary>
        /// Clears the input, reselects the field and restores its white background, in that order,
        /// before handing control to the base.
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
            // The equation is rewritten with the quotient and the answer is placed in the input.
            // base.Solve runs only after the correct animation completes.
            _textMesh.text = Utils.UtilFunctions.NumberToString(_selectedParameter.Dividend) + " : " + Utils.UtilFunctions.NumberToString(_selectedParameter.Divisor) + " = " + Utils.UtilFunctions.NumberToString(_selectedParameter.Quotient);
            _input.TextField = Utils.UtilFunctions.NumberToString(_selectedParameter.Quotient);

            _input.TriggerAnimation(SingleValueInput.AnimationType.Correct, base.Solve);
        }

        public override void Help(bool calledByHelper)
        {
            // Step 1 shows C217 with the divisor and then the dividend. Every other step shows
            // C218.
            if (MotorController.CurrentStep == 1)
                FirstStepHelp();
            else
                SecondStepHelp();

            base.Help(calledByHelper);
        }

        public override void Reset()
        {
            // Only the parameter set is re-picked here. The on-screen equation changes when
            // Generate next runs.
            _selectedParameter = _parameters[MotorController.CurrentVariation][UnityEngine.Random.Range(0, _parameters[MotorController.CurrentVariation].Count)];

            ClearInput();
            ResetInputColor();
        }

        private void FirstStepHelp()
        {
            string[] parameters = { TextTranslator.ValueToId(_selectedParameter.Divisor), TextTranslator.ValueToId(_selectedParameter.Dividend) };
            ApplyHelpParameters(parameters, FIRST_HELP_STEP_ID);
        }

        private void SecondStepHelp()
        {
            // Integer division truncates. 84 / 7 gives 12 and 85 / 7 also gives 12. The texts are
            // passed as quotient, divisor, dividend.
            string[] parameters = { TextTranslator.ValueToId(_selectedParameter.Dividend / _selectedParameter.Divisor), TextTranslator.ValueToId(_selectedParameter.Divisor), TextTranslator.ValueToId(_selectedParameter.Dividend) };
            ApplyHelpParameters(parameters, SECOND_HELP_STEP_ID);
        }

        private void ApplyHelpParameters(string[] parameters, string helpId)
        {
            MotorController.SetHelpText(helpId, parameters, UIBaffle.BaffleType.horizontal);
        }

        private void InstantiateText()
        {
            // One text object is cloned from the template under DisplayZone for each variation
            // init, and its color is forced to black.
            _textMesh = GameObject.Instantiate(Dependencies.TextTemplate, Dependencies.DisplayZone).GetComponent<TextMeshProUGUI>();
            _textMesh.color = Color.black;
        }

        private void ClearInput()
        {
            _input.ResetText();
        }

        private void ResetInputColor()
        {
            // Restores the input background to white after feedback.
            _input.InputImage.color = Color.white;
        }
    }
}
