/*
 * Serves questions 337 and 338. It builds a MedianList, prints its values in the large variation
 * text and stores the list's Result as the answer. Variation 337 walks the five predefined lists
 * in turn, wrapping back to the first after the last. Variation 338 asks MedianList for a random
 * list of 20 to 80 entries. Other ids return a statement with no results. Help reads the list from
 * the latest GenerateVariation call, so it must not run before one.
 */
using Contents.Motors.Commons;
using Core.UI.Others;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor2
{
    public class E11VariationBlock : M2VariationBlock
    {
        private int _orderedNumbersCounter;
        /// <summary>
        /// Kept between calls so Help can highlight and count the list shown by the last generated
        /// statement.
        /// </summary>
        private MedianList _variationsMedianList;

        protected override Motor2Controller.Statement GenerateVariation(string variation)
        {
            Motor2Controller.Statement statement = new Motor2Controller.Statement();
            if (variation == "337" || variation == "338")
            {
                Dependencies.MotorController.SetStatementText("S3236");
                Dependencies.Resources.VariationText.fontSize = 120;
                Dependencies.Resources.VariationText.color = Color.black;
                Dependencies.MotorController.ChangeHelpsComposition(2);
                Dependencies.MotorController.ChangeStepComposition(2);

                if (variation == "337")
                {
                    string[] predefinedNumberList =
                    {
                        "3, 5, 6, 7, 7",
                        "22, 23, 23, 25, 29, 30, 32",
                        "10, 10, 11, 15, 18, 19, 19, 19, 20",
                        "3, 3, 6, 15, 25, 28, 30, 42, 50, 51, 53, 60, 67, 70, 89",
                        "1, 1, 2, 2, 2, 2, 3, 4, 5, 5, 6, 6, 6, 7, 7, 8, 8, 8, 9, 10, 10"
                    };
                    _variationsMedianList = new MedianList(predefinedNumberList[_orderedNumbersCounter]);
                    // Sets current list and increments list index for next variation
                    _orderedNumbersCounter = (_orderedNumbersCounter + 1) % predefinedNumberList.Length;
                }
                else if (variation == "338")
                {
                    // Generate random number list with length from 20 to 80 with range from 1 to 101
                    MedianList randomList = MedianList.RandomSequenceList(Random.Range(20, 81), 1, 101, 6);
                    _variationsMedianList = randomList;
                }
                Dependencies.Resources.VariationText.text = _variationsMedianList.MedianValuesList;
                statement.SetResults(new SingleIntResult(_variationsMedianList.Result));
            }
            return statement;
        }

        public override void Help(string variation, bool calledByHelper)
        {
            if (variation == "337" || variation == "338")
            {
                // Red and blue highlighting only happens on step 2, while the help text with the
                // list length is set on every step.
                if (Dependencies.MotorController.CurrentStep == 2)
                {
                    _variationsMedianList.ActivateHelp(Dependencies.Resources.VariationText, Color.red, Color.blue);
                }
                Dependencies.MotorController.SetHelpText("C254", new string[] { _variationsMedianList.ListLength.ToString() }, UIBaffle.BaffleType.vertical);
            }
            base.Help(variation, calledByHelper);
        }
    }
}
