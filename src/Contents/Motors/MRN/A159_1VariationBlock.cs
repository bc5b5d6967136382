/*
 * A squares and square roots exercise in two variations. Variation 662 initializes an exponent
 * equality and a square-root equality with the result and exponent 2. Variation 663 shows the
 * square root of the result squared. Generate picks an integer from 2 to 9 that is not among the
 * last five results. IsInputCorrect compares the typed number with that result. Solve, Help and
 * Reset branch on the current variation.
 */
using Contents.Motors.Commons;
using Core.UI.Others;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Motors.MRN
{
    public class A159_1VariationBlock : MRNVariationBlock
    {
        /// <summary>
        /// The bounds are inclusive. Generate adds 1 to the maximum because the integer
        /// Random.Range excludes its upper bound.
        /// </summary>
        private const int V662_MIN_RANGE_VALUES = 2;
        private const int V662_MAX_RANGE_VALUES = 9;
        private const int V663_MIN_RANGE_VALUES = 2;
        private const int V663_MAX_RANGE_VALUES = 9;

        private const string V662_TEXT_ID = "S5126";
        private const string V663_TEXT_ID = "S5127";

        private const string V663_HELP_TEXT_ID = "C384";
        /// <summary>
        /// Values 2 to 9 give eight candidates and the history holds at most five. At least three
        /// values are always free, so the retry loops in Generate always end.
        /// </summary>
        private const int NUM_PREVIOUS_VALUES = 5;

        private readonly Shared.BackgroundConfiguration _backgroundConfiguration = new Shared.BackgroundConfiguration(Shared.BackgroundConfiguration.CompositionType.SoloBubbles);
        private readonly Shared.InterfaceConfiguration _interfaceConfiguration = new Shared.InterfaceConfiguration(false);

        private SingleValueInput _input;
        private float _result;

        /// <summary>
        /// Recreated in OnVariationInit, so the no-repeat history starts empty for each variation.
        /// </summary>
        private List<float> _previousResults;

        private A159_1References _references;

        protected override void OnVariationInit()
        {
            _previousResults = new List<float>();
            InstantiateVisuals();
            base.OnVariationInit();
        }

        public override Shared.InterfaceConfiguration ConfigureInterface() => _interfaceConfiguration;

        public override Shared.BackgroundConfiguration ConfigureBackground() => _backgroundConfiguration;

        public override MRNInputHandler.InputType ConfigureInput() => MRNInputHandler.InputType.SingleValue;

        public override void OnInputConfigured(MRNInput input)
        {
            _input = (SingleValueInput)input;
            _input.Initialize(3, false, 3);
        }

        /// <summary>
        /// Any variation other than 663 gets (0, 0), the same configuration as 662.
        /// </summary>
        public override Shared.StepsConfiguration ConfigureSteps()
        {
            switch (MotorController.CurrentVariation)
            {
                case 662:
                    return new Shared.StepsConfiguration(0, 0);
                case 663:
                    return new Shared.StepsConfiguration(1, 1);
            }

            return new Shared.StepsConfiguration(0, 0);
        }

        /// <summary>
        /// Any variation other than 663 falls back to the 662 statement.
        /// </summary>
        public override Shared.StatementText SetStatementText()
        {
            switch (MotorController.CurrentVariation)
            {
                case 662:
                    return new Shared.StatementText(V662_TEXT_ID);
                case 663:
                    return new Shared.StatementText(V663_TEXT_ID);
            }

            return new Shared.StatementText(V662_TEXT_ID);
        }

        public override void Generate()
        {
            float result;
            switch (MotorController.CurrentVariation)
            {
                case 662:
                    do
                    {
                        // The int draw is stored as a float. With a history of {3, 5, 7, 8, 2},
                        // draws repeat until they land on 4, 6 or 9.
                        result = Random.Range(V662_MIN_RANGE_VALUES, V662_MAX_RANGE_VALUES + 1);
                    } while (_previousResults.Contains(result));
                    _result = result;
                    // Both equality views receive the same parameters, so they show the same base
                    // and exponent.
                    Exponent.ExponentParameters exponentParameters = new Exponent.ExponentParameters(_result, 2);
                    _references.ExponentEquality.Init(exponentParameters);
                    _references.SquareRootEquality.Init(exponentParameters);
                    break;
                case 663:
                    do
                    {
                        result = Random.Range(V663_MIN_RANGE_VALUES, V663_MAX_RANGE_VALUES + 1);
                    } while (_previousResults.Contains(result));
                    _result = result;
                    // A result of 7 shows the square root of 49, and the expected answer is 7.
                    _references.SquareRoot.SetNumber(Mathf.Pow(_result, 2));
                    break;
            }

            // The new result is appended before trimming, so the history keeps the five most
            // recent results.
            _previousResults.Add(_result);
            CheckPreviousResults();

            _input.InputField.ManualSelect();
        }

        public override bool IsInputCorrect()
        {
            // An empty field is rejected before StringToFloat is tried.
            if (string.IsNullOrEmpty(_input.InputField.AttachedText.text))
                return false;

            // Mathf.Approximately absorbs float rounding after parsing. Whole numbers such as 7
            // compare equal to the stored result.
            return Mathf.Approximately(Utils.UtilFunctions.StringToFloat(_input.Text), _result);
        }

        public override void OnIncorrectResult()
        {
            _input.TriggerAnimation(SingleValueInput.AnimationType.Incorrect, OnEvaluateInputIncorrect);
        }

        public override void Solve()
        {
            switch (MotorController.CurrentVariation)
            {
                case 662:
                    // Solving 662 hides the stain image and reveals the square-root equality.
                    // Reset undoes both.
                    _references.StainImage.enabled = false;
                    _references.SquareRootEquality.gameObject.SetActive(true);
                    break;
            }

            _input.TextField = Utils.UtilFunctions.NumberToString(_result);

            _input.TriggerAnimation(SingleValueInput.AnimationType.Correct, base.Solve);
        }

        public override void Help(bool calledByHelper)
        {
            switch (MotorController.CurrentVariation)
            {
                case 663:
                    // Only 663 gets a custom help text, with the squared value as its parameter,
                    // for example 49 for a result of 7. Variation 662 goes straight to base.Help.
                    MotorController.SetHelpText(V663_HELP_TEXT_ID, new string[] { Utils.UtilFunctions.NumberToString(Mathf.Pow(_result, 2)) }, UIBaffle.BaffleType.horizontal);
                    break;
            }

            base.Help(calledByHelper);
        }

        public override void Reset()
        {
            switch (MotorController.CurrentVariation)
            {
                case 662:
                    _references.StainImage.enabled = true;
                    _references.SquareRootEquality.gameObject.SetActive(false);
                    break;
            }

            ClearInput();
            ResetInputColor();
        }

        private void InstantiateVisuals() 
        {
            // The A159References prefab is cloned under DisplayZone, and only the content root for
            // the current variation is switched on.
            _references = GameObject.Instantiate(Dependencies.A159References, Dependencies.DisplayZone).GetComponent<A159_1References>();
            switch (MotorController.CurrentVariation)
            {
                case 662:
                    _references.V662Content.SetActive(true);

                    break;
                case 663:
                    _references.V663Content.SetActive(true);

                    break;
            }
        }

        private void CheckPreviousResults()
        {
            // When a sixth result is added, the oldest one is removed.
            if (_previousResults.Count > NUM_PREVIOUS_VALUES)
            {
                _previousResults.RemoveAt(0);
            }
        }

        /// <summary>
        /// Clears the input, reselects the field and restores its white background, then calls the
        /// base incorrect handling once the animation has finished.
        /// </summary>
        private void OnEvaluateInputIncorrect()
        {
            ClearInput();
            _input.InputField.ManualSelect();
            ResetInputColor();
            base.OnIncorrectResult();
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
