/*
 * Builds angle questions for ids 450, 451 and 455. Ids 450 and 451 show two angles labelled A and
 * B, taken from a list that skips 90. Exactly one of them lies on the other side of 90° from the
 * other: for 450 the correct one is the single angle above 90°, and for 451 it is the single angle
 * below 90°. Id 455 draws four distinct multiples of 30 or 45, shows them sorted as button labels,
 * draws the chosen one, and lets Help reveal its reference on step 1. ResetStatement restores the
 * container scale that 455 shrinks.
 */
using Contents.Motors.Commons;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Contents.Motors.Motor1
{
    public class D49VariationBlock : VariationBlockM1
    {
        private Angle _angleHolder;
        private int _variation;
        #region abstract methods
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            // The id is stored only on the first statement, and Help later compares it to 455.
            if (Dependencies.MotorController.IsFirstStatement)
            {
                _variation = int.Parse(variationId);
            }
            
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            int[] possibleAngles;
            int disc;

            switch (variationId)
            {
                case "450":
                case "451":
                    //First do the formatting of the buttons
                    Dependencies.MotorController.ButtonsTextUpperCase();
                    Dependencies.MotorController.SetTextSize(80, 100);
                    Dependencies.MotorController.RecenterButtons2();

                    possibleAngles = new int[] { 20, 30, 40, 50, 60, 70, 80, 100, 110, 120, 130, 140, 150, 160 };
                    // Splits possibleAngles by index: indexes 0 to 6 hold 20 to 80, below 90, and
                    // indexes 7 to 13 hold 100 to 160, above 90.
                    disc = 7; // this determines the distiction between angles to compare
                    string[] headers = new string[] { "A", "B" };//Headers for this variation are A or B, this is why it's declared separatedly
                    // The int overload excludes the maximum, so this yields 1 or 2, the button
                    // that holds the odd angle out.
                    int rightButtonToShow = Random.Range(1, 3);//Choose the button that will contain the comparation
                    if (variationId == "450")
                    {
                        Dependencies.MotorController.SetStatementText("S3188");

                        int keyAngle = possibleAngles[Random.Range(0, possibleAngles.Length)];

                        // An obtuse key angle is placed on the chosen button and the other slot
                        // keeps an acute angle from the first seven entries.
                        if (keyAngle > 90)
                        {
                            int[] gratherAngles = new [] { possibleAngles[Random.Range(0, disc)], possibleAngles[Random.Range(0, disc)]};
                            gratherAngles[rightButtonToShow - 1] = keyAngle;

                            Dependencies.AngleGenerator.GenerateAngles(gratherAngles, Dependencies.Resources.GridLayout.gameObject, Angle.LineType.FULL, headers);
                        }
                        else
                        {
                            // An acute key angle fills both slots, then the chosen button is
                            // replaced with an obtuse angle, so the correct button is again the
                            // only one above 90.
                            int[] minorAngles = new [] { keyAngle, keyAngle };
                            minorAngles[rightButtonToShow - 1] = possibleAngles[Random.Range(disc, possibleAngles.Length)];
                            Dependencies.AngleGenerator.GenerateAngles(minorAngles, Dependencies.Resources.GridLayout.gameObject, Angle.LineType.FULL, headers);
                        }
                        
                    }
                    else
                    {
                        Dependencies.MotorController.SetStatementText("S3189");

                        int keyAngle = possibleAngles[Random.Range(0, possibleAngles.Length)];

                        // Mirror of 450: an acute key angle sits among obtuse angles, or an obtuse
                        // key fills both slots and the chosen button gets an acute one, so the
                        // correct button is the only one below 90.
                        if (keyAngle < 90)
                        {
                            int[] gratherAngles =
                                {possibleAngles[Random.Range(disc, possibleAngles.Length)], possibleAngles[Random.Range(disc, possibleAngles.Length)]};
                            gratherAngles[rightButtonToShow - 1] = keyAngle;
                            Dependencies.AngleGenerator.GenerateAngles(gratherAngles, Dependencies.Resources.GridLayout.gameObject, Angle.LineType.FULL, headers);
                        }
                        else
                        {

                            int[] minorAngles = new [] { keyAngle, keyAngle };
                            minorAngles[rightButtonToShow - 1] = possibleAngles[Random.Range(0, disc)];
                            Dependencies.AngleGenerator.GenerateAngles(minorAngles, Dependencies.Resources.GridLayout.gameObject, Angle.LineType.FULL, headers);
                        }
                    }

                    // Widens the gap between the two drawn angles for this layout.
                    Dependencies.Resources.GridLayout.GetComponent<GridLayoutGroup>().spacing = new Vector2(325f, 25f);

                    //Setup buttons and results
                    statement._OP1Text = "A";
                    statement._OP2Text = "B";

                    //Setup for correct selection
                    switch (rightButtonToShow)
                    {
                        case 1:
                            statement._OP1Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP3EsDescarta = true;
                            break;
                        case 2:
                            statement._OP2Correcta = true;
                            statement._OP1EsDescarta = true;
                            statement._OP3EsDescarta = true;
                            break;
                    }
                    break;
                case "455":

                    //Statement
                    Dependencies.MotorController.SetStatementText("S3255");
                    Dependencies.MotorController.SetTextSize(80, 100);
                    Dependencies.MotorController.ChangeHelpsComposition(2);
                    Dependencies.MotorController.ChangeStepComposition(2);

                    //Shared logic
                    int[] keyAnglesToChoose = new [] { 30, 45 };
                    // Random.Range excludes the upper bound, hence maxNumber + 1, giving
                    // multipliers 1 to 8: 30 to 240 or 45 to 360.
                    int maxNumber = 8;

                    //Config
                    Dependencies.Resources.PrefabContainer.transform.localScale = new Vector3(.9f, .9f, .9f);
                    List<int> angles = new List<int>();

                    for (int i = 0; i < 4; i++)
                    {
                        int randomInt = UnityEngine.Random.Range(1, maxNumber+1);
                        int chosenAngle = keyAnglesToChoose[UnityEngine.Random.Range(0, keyAnglesToChoose.Length)] * randomInt;

                        // The two sets overlap only at 90 and 180, leaving 14 distinct values, so
                        // four unique angles can always be found.
                        while (angles.Contains(chosenAngle))
                        {
                            randomInt = UnityEngine.Random.Range(1, maxNumber + 1);
                            chosenAngle = keyAnglesToChoose[UnityEngine.Random.Range(0, keyAnglesToChoose.Length)] * randomInt;
                        }
                        
                        angles.Add(chosenAngle);
                    }

                    // Sorting fixes the label order; the correct button is then located with
                    // IndexOf.
                    angles.Sort(); // sort angles

                    //This var holds the chosen variable
                    int chosenOne = angles[Random.Range(0, angles.Count)];

                    //From the chosen one we create the desired angle
                    _angleHolder = Dependencies.AngleGenerator.GenerateAngles(new int[]{chosenOne}, Dependencies.Resources.PrefabContainer)[0];
                    // The angle starts with the second flag false; Help calls SetReference(true)
                    // for this same angle on step 1.
                    _angleHolder.SetReference(true, false);
                    
                    //Sets buttons text
                    statement._OP1Text = angles[0].ToString();
                    statement._OP2Text = angles[1].ToString();
                    statement._OP3Text = angles[2].ToString();
                    statement._OP4Text = angles[3].ToString();

                    //Where is the correct answer?
                    int index = angles.IndexOf(chosenOne) + 1;

                    //Configure correct to the appropiate button
                    switch (index)
                    {
                        case 1:
                            statement._OP1Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP3EsDescarta = true;
                            break;
                        case 2:
                            statement._OP2Correcta = true;
                            statement._OP1EsDescarta = true;
                            statement._OP3EsDescarta = true;
                            break;
                        case 3:
                            statement._OP3Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP4EsDescarta = true;
                            break;
                        case 4:
                            statement._OP4Correcta = true;
                            statement._OP2EsDescarta = true;
                            statement._OP3EsDescarta = true;
                            break;
                    }
                    break;
            }

            return statement;
        }

        public override void Help(string variation, bool calledByHelper)
        {
            // _angleHolder is assigned only by id 455, so the check on _variation keeps other ids
            // from reaching it.
            if (_variation == 455 && Dependencies.MotorController.CurrentStep == 1)
            {
                _angleHolder.SetReference(true);
            }
            base.Help(variation, calledByHelper);
        }

        public override void ResetStatement()
        {
            // Undoes the 0.9 scale that id 455 applies to the container.
            Dependencies.Resources.PrefabContainer.transform.localScale = Vector3.one;
            Dependencies.MotorController.AllButtonsActivated();
            base.ResetStatement();
        }
        #endregion abstract methods
    }
}
