/*
 * Runs a reference MSU exercise. Each of variations 1 to 9 selects a button layout and an
 * interface setting, the buttons are labelled with their ids, and a text instantiated into the
 * display zone states the answer. Generate picks a random index, Help writes hints into that text
 * depending on the step, and ButtonsHelp hides buttons through HelpController. Steps, helps,
 * background and statement text are the same for every variation.
 */
using System.Collections.Generic;
using Core.UI.Others;
using Contents.Motors.Shared;
using TMPro;
using UnityEngine;

namespace Contents.Motors.MSU
{
    public class MSUReferenceVariationBlock : MSUVariationBlock
    {
        private const int STEPS = 2;
        private const int HELPS = 2;
        private const string TEXT_ID = "S53";
        private const string HELP_ID = "S507";

        private readonly BackgroundConfiguration _backgroundConfiguration = new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Plain);
        private readonly StepsConfiguration _stepsConfiguration = new StepsConfiguration(STEPS, HELPS);
        private readonly StatementText _statementText = new StatementText(TEXT_ID);
        /// <summary>
        /// Keyed by MotorController.CurrentVariation, so a variation outside 1 to 9 throws on
        /// lookup. The second argument is the number of buttons; for example, variation 1 gives 8
        /// squared buttons.
        /// </summary>
        private readonly Dictionary<int, ButtonsConfiguration> _variationButtonsConfigurations = new
            Dictionary<int, ButtonsConfiguration>
            {
                [1] = new ButtonsConfiguration(MSUButtonHandler.ButtonType.Squared, 8),
                [2] = new ButtonsConfiguration(MSUButtonHandler.ButtonType.Squared, 4),
                [3] = new ButtonsConfiguration(MSUButtonHandler.ButtonType.FullscreenSquared, 4),
                [4] = new ButtonsConfiguration(MSUButtonHandler.ButtonType.RectangularHorizontal, 4),
                [5] = new ButtonsConfiguration(MSUButtonHandler.ButtonType.RectangularVertical, 3),
                [6] = new ButtonsConfiguration(MSUButtonHandler.ButtonType.RectangularVerticalBig, 3),
                [7] = new ButtonsConfiguration(MSUButtonHandler.ButtonType.RectangularVerticalBig, 5),
                [8] = new ButtonsConfiguration(MSUButtonHandler.ButtonType.FullscreenHorizontal, 3),
                [9] = new ButtonsConfiguration(MSUButtonHandler.ButtonType.RectangularVerticalBigCentered, 4),
            };

        /// <summary>
        /// Variations 6 and 7 use the parameterless constructor, and all the others pass false.
        /// </summary>
        private readonly Dictionary<int, InterfaceConfiguration> _interfaceConfigurations = new
            Dictionary<int, InterfaceConfiguration>
            {
                [1] = new InterfaceConfiguration(false),
                [2] = new InterfaceConfiguration(false),
                [3] = new InterfaceConfiguration(false),
                [4] = new InterfaceConfiguration(false),
                [5] = new InterfaceConfiguration(false),
                [6] = new InterfaceConfiguration(),
                [7] = new InterfaceConfiguration(),
                [8] = new InterfaceConfiguration(false),
                [9] = new InterfaceConfiguration(false),
            };

        private TextMeshProUGUI _textMesh;

        protected override void OnVariationInit()
        {
            // Generate, Help and Reset all write to this text object, so it is created before the
            // base initialization runs.
            InstantiateText();
            
            base.OnVariationInit();
        }

        public override InterfaceConfiguration ConfigureInterface()
        {
            return _interfaceConfigurations[MotorController.CurrentVariation];
        }

        public override ButtonsConfiguration ConfigureButtons()
        {
            return _variationButtonsConfigurations[MotorController.CurrentVariation];
        }

        public override BackgroundConfiguration ConfigureBackground()
        {
            return _backgroundConfiguration;
        }

        public override StepsConfiguration ConfigureSteps()
        {
            return _stepsConfiguration;
        }

        public override int Generate(List<MSUButton> buttons)
        {
            // Random index from 0 to Count - 1. The statement text shows this index, while each
            // button shows its own Id.
            var id = Random.Range(0, buttons.Count);
            foreach (var button in buttons)
            {
                button.Text = button.Id.ToString();
            }

            UpdateText("The correct answer is " + id);
            
            // Called once every button text has been assigned.
            HelpController.SetMaxTextSizeForAllButtons();
            return id;
        }

        private void UpdateText(string text)
        {
            _textMesh.text = text;
        }

        private void InstantiateText()
        {
            _textMesh = Object.Instantiate(Dependencies.TextTemplate, Dependencies.DisplayZone)
                .GetComponent<TextMeshProUGUI>();
            _textMesh.color = Color.black;
        }

        public override StatementText SetStatementText()
        {
            return _statementText;
        }

        public override void Help(bool calledByHelper)
        {
            // On step 1, a horizontal help baffle with HELP_ID is shown along with the answer. On
            // any other step, only the text changes.
            if (MotorController.CurrentStep == 1)
            {
                MotorController.SetHelpText(HELP_ID,
                    helpType: UIBaffle.BaffleType.horizontal);
                UpdateText("It's " + MotorController.CorrectId + "!");
                return;
            }

            UpdateText("LITERALLY THE ANSWER IS " + MotorController.CorrectId + "....");
        }

        public override void ButtonsHelp(bool calledByHelper)
        {
            // Uses integer division: 5 enabled buttons give a limit of 2, and so do 4.
            var limit = MotorController.EnabledButtons / 2;

            // A helper call passes the limit to HideIncorrectButtons. A player call passes one
            // less to HidePressedButtonAndDesiredTotal, for example 1 when 4 buttons are enabled.
            if (calledByHelper)
                HelpController.HideIncorrectButtons(limit);
            else
                HelpController.HidePressedButtonAndDesiredTotal(limit - 1);
        }

        public override void Reset()
        {
            // Clears the displayed text.
            UpdateText(string.Empty);
        }
    }
}
