/*
 * Builds a weight-comparison statement for variations 277 to 279: a lighter object with its
 * printed mass is shown beside a heavier one, and the four options are candidate masses for the
 * heavier object. GenerateVariation resolves three image pools whose options are written in kg, g
 * and t, and picks one through randomStatementType. GenerateStatement then chooses a light and a
 * heavy image, and GenerateStatementOptions builds three distractors around their masses. The
 * chosen indices live in randomSmall and randomBig, so SetStatementImages, called right after,
 * shows and sizes the same two images. Any other id returns an empty statement.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Random = UnityEngine.Random;

namespace Contents.Motors.Motor1
{
    public class D35VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            var statement = new Motor1Controller.Statement();
            // Any other id skips everything below except lowercasing the button text, and returns
            // a statement with no options set.
            if (variationId == "277" || variationId == "278" || variationId == "279")
            {
                Dependencies.MotorController.SetStatementText("S914");

                // Ids for the pool used when randomStatementType is 0, whose options are written
                // in kg.
                string[] animals = new string[]
                {
                "watermelon",
                "dog",
                "cat",
                "scooter" ,
                "microwave",
                "fridge",
                "motorcycle",
                "rice"
                };
                List<MeasureImageGenerator.MeasureImageType> animalsMeasures = new List<MeasureImageGenerator.MeasureImageType>();

                // Ids for the pool used when randomStatementType is 1, with options in g.
                string[] grams = new string[]
                {
                "apple",
                "smartphone",
                "waterBottle",
                "egg2",
                "page",
                "strawberry",
                "clip4"
                };
                List<MeasureImageGenerator.MeasureImageType> gramsMeasures = new List<MeasureImageGenerator.MeasureImageType>();

                // Ids for the pool used when randomStatementType is 2, with options in t.
                string[] tons = new string[]
                {
                "blueWhale",
                "car",
                "elephant",
                "rhino",
                "plane"
                };
                List<MeasureImageGenerator.MeasureImageType> tonsMeasures = new List<MeasureImageGenerator.MeasureImageType>();

                // Each id is resolved to an entry carrying its image, mass, unit and altitude;
                // GenerateStatement and SetStatementImages index the chosen list with the same
                // randomSmall and randomBig.
                for (int i = 0; i < animals.Length; i++) animalsMeasures.Add(Dependencies.MeasureImageGenerator.GetImageId(animals[i]));
                for (int i = 0; i < grams.Length; i++) gramsMeasures.Add(Dependencies.MeasureImageGenerator.GetImageId(grams[i]));
                for (int i = 0; i < tons.Length; i++) tonsMeasures.Add(Dependencies.MeasureImageGenerator.GetImageId(tons[i]));

                // Shows the container holding the two object images and the weight label.
                Dependencies.Resources.D35Objects.D35VariationsContent.SetActive(true);

                int[] statementIds = new int[5];
                // randomStatementType has to be set before GenerateStatement, which reads it to
                // choose the reference mass. SetStatementImages must follow GenerateStatement
                // because it reads the indices that call chose.
                switch (variationId)
                {
                    // 277 leaves randomStatementType as it is (0 on a new instance), so its
                    // reference mass and option unit follow that value.
                    case "277":
                        statementIds = GenerateStatement(animalsMeasures);
                        SetStatementImages(animalsMeasures);
                        break;
                    case "278":
                        // Integer Random.Range excludes the upper bound, so 278 picks 0 or 1 and
                        // 279 picks 0, 1 or 2.
                        randomStatementType = Random.Range(0, 2);
                        if (randomStatementType == 0)
                        {
                            statementIds = GenerateStatement(animalsMeasures);
                            SetStatementImages(animalsMeasures);
                        }
                        else
                        {

                            statementIds = GenerateStatement(gramsMeasures);
                            SetStatementImages(gramsMeasures);
                        }
                        break;
                    case "279":
                        randomStatementType = Random.Range(0, 3);
                        if (randomStatementType == 0)
                        {
                            statementIds = GenerateStatement(animalsMeasures);
                            SetStatementImages(animalsMeasures);
                        }
                        else if (randomStatementType == 1)
                        {
                            statementIds = GenerateStatement(gramsMeasures);
                            SetStatementImages(gramsMeasures);
                        }
                        else
                        {

                            statementIds = GenerateStatement(tonsMeasures);
                            SetStatementImages(tonsMeasures);
                        }
                        break;
                }
                // The unit for all four options follows the pool: 0 is kg, 1 is g and 2 is t. The
                // count passed to GetStringMassUnit is fixed at 2 rather than the option's value.
                switch (randomStatementType)
                {
                    case 0:
                        statement._OP1Text = statementIds[0] + " " + UtilFunctions.GetStringMassUnit(MassUnits.kg, 2);
                        statement._OP2Text = statementIds[1] + " " + UtilFunctions.GetStringMassUnit(MassUnits.kg, 2);
                        statement._OP3Text = statementIds[2] + " " + UtilFunctions.GetStringMassUnit(MassUnits.kg, 2);
                        statement._OP4Text = statementIds[3] + " " + UtilFunctions.GetStringMassUnit(MassUnits.kg, 2);
                        break;
                    case 1:
                        statement._OP1Text = statementIds[0] + " " + UtilFunctions.GetStringMassUnit(MassUnits.g, 2);
                        statement._OP2Text = statementIds[1] + " " + UtilFunctions.GetStringMassUnit(MassUnits.g, 2);
                        statement._OP3Text = statementIds[2] + " " + UtilFunctions.GetStringMassUnit(MassUnits.g, 2);
                        statement._OP4Text = statementIds[3] + " " + UtilFunctions.GetStringMassUnit(MassUnits.g, 2);
                        break;
                    case 2:
                        statement._OP1Text = statementIds[0] + " " + UtilFunctions.GetStringMassUnit(MassUnits.t, 2);
                        statement._OP2Text = statementIds[1] + " " + UtilFunctions.GetStringMassUnit(MassUnits.t, 2);
                        statement._OP3Text = statementIds[2] + " " + UtilFunctions.GetStringMassUnit(MassUnits.t, 2);
                        statement._OP4Text = statementIds[3] + " " + UtilFunctions.GetStringMassUnit(MassUnits.t, 2);
                        break;
                }
                // statementIds[4] holds the 0-based position of the correct option; the right
                // option gets Correcta and two others get EsDescarta.
                switch (statementIds[4])
                {
                    case 0:
                        statement._OP1Correcta = true;
                        statement._OP2EsDescarta = true;
                        statement._OP3EsDescarta = true;
                        break;
                    case 1:
                        statement._OP2Correcta = true;
                        statement._OP1EsDescarta = true;
                        statement._OP3EsDescarta = true;
                        break;
                    case 2:
                        statement._OP3Correcta = true;
                        statement._OP2EsDescarta = true;
                        statement._OP4EsDescarta = true;
                        break;
                    case 3:
                        statement._OP4Correcta = true;
                        statement._OP2EsDescarta = true;
                        statement._OP3EsDescarta = true;
                        break;
                }
            }
            Dependencies.MotorController.ButtonsTextLowerCase();
            return statement;
        }

        /// <summary>
        /// Picks a light object whose mass is at most the reference for the current type (55, 190
        /// or 99) and a different, strictly heavier object, storing both indices in fields. It then
        /// builds the options from their masses. Both loops only end if the pool holds such images.
        /// </summary>
        private int[] GenerateStatement(List<MeasureImageGenerator.MeasureImageType> images)
        {
            int referenceMass = 0;
            switch (randomStatementType)
            {
                case 0:
                    referenceMass = 55;
                    break;
                case 1:
                    referenceMass = 190;
                    break;
                case 2:
                    referenceMass = 99;
                    break;
            }
            do
            {
                randomSmall = Random.Range(0, images.Count);
            } while (images[randomSmall]._mass > referenceMass);

            do
            {
                randomBig = Random.Range(0, images.Count);
            } while (images[randomBig]._id == images[randomSmall]._id || images[randomBig]._mass <= images[randomSmall]._mass);

            return GenerateStatementOptions(images[randomSmall]._mass, images[randomBig]._mass);
        }

        /// <summary>
        /// Returns five ints: the four option values in button order and, at index 4, the 0-based
        /// slot of correctAnswer. Three different distractor kinds are drawn from six formulas.
        /// Kind 5 (75 % of referenceMass) is left out when referenceMass is at most 1, since the
        /// integer math would give 0 there.
        /// </summary>
        private int[] GenerateStatementOptions(int referenceMass, int correctAnswer)
        {
            int[] wrongAnswersIndices = new int[3];
            int indicesCount = 6;
            if (referenceMass <= 1) indicesCount = 5;

            int incorrectAnswerValue;
            // All three start equal, then the next two loops redraw until each index differs from
            // the earlier ones, so no kind repeats; with at least five kinds available, three
            // distinct ones always exist.
            wrongAnswersIndices[0] = wrongAnswersIndices[1] = wrongAnswersIndices[2] = incorrectAnswerValue = Random.Range(0, indicesCount);
            while (wrongAnswersIndices[1] == wrongAnswersIndices[0]) wrongAnswersIndices[1] = Random.Range(0, indicesCount);
            while (wrongAnswersIndices[2] == wrongAnswersIndices[0] || wrongAnswersIndices[2] == wrongAnswersIndices[1]) wrongAnswersIndices[2] = Random.Range(0, indicesCount);

            int[] statement = new int[5];
            int rightAnswerPos = Random.Range(0, 4);
            statement[4] = rightAnswerPos;

            // j walks the three distractors in order and only advances on wrong slots.
            for (int i = 0, j = 0; i <= 3; ++i)
            {
                if (i == rightAnswerPos)
                {
                    statement[i] = correctAnswer;
                }
                else
                {
                    incorrectAnswerValue = wrongAnswersIndices[j];
                    // For example, referenceMass 20 and correctAnswer 60 give kinds 0 to 5 as 20,
                    // 30, 90, 120, 600 and 15. Integer division truncates, so correctAnswer 45
                    // gives 22 for kind 1 and 67 for kind 2.
                    switch (incorrectAnswerValue)
                    {
                        case 0:
                            statement[i] = referenceMass;
                            break;
                        case 1:
                            statement[i] = correctAnswer / 2;
                            break;
                        case 2:
                            statement[i] = correctAnswer + correctAnswer / 2;
                            break;
                        case 3:
                            statement[i] = correctAnswer * 2;
                            break;
                        case 4:
                            statement[i] = correctAnswer * 10;
                            break;
                        case 5:
                            statement[i] = referenceMass * 75 / 100;
                            break;
                        default:
                            break;
                    }
                    j++;
                }
            }

            return statement;
        }

        /// <summary>
        /// Shows the two chosen images and the light one's weight label, then sizes them. The
        /// object with the larger _altitude gets its longer texture side set to 500, the other is
        /// scaled by the altitude ratio, and each keeps its sprite's aspect ratio.
        /// </summary>
        private void SetStatementImages(List<MeasureImageGenerator.MeasureImageType> selectedImages)
        {
            Dependencies.Resources.D35Objects.SmallObject.sprite = selectedImages[randomSmall]._image;
            Dependencies.Resources.D35Objects.BigObject.sprite = selectedImages[randomBig]._image;
            // The unit is concatenated with its default string form, so the label shows the enum
            // member name after the number.
            Dependencies.Resources.D35Objects.Weight.text = selectedImages[randomSmall]._mass + " " + selectedImages[randomSmall]._massUnit;
            float proportion = 1f;
            // Ties on altitude fall into this branch, giving proportion 1 and 500 on both objects'
            // longer sides.
            if (selectedImages[randomBig]._altitude >= selectedImages[randomSmall]._altitude)
            {
                // decimal.Divide throws DivideByZeroException when the big object's altitude is 0.
                proportion = (float)decimal.Divide((decimal)selectedImages[randomSmall]._altitude, (decimal)selectedImages[randomBig]._altitude);
                // Portrait textures get height 500 and a width from the aspect ratio. The width is
                // computed in integers, so a 300×700 texture gets 300*500/700 = 214.
                if (Dependencies.Resources.D35Objects.BigObject.sprite.texture.height > Dependencies.Resources.D35Objects.BigObject.sprite.texture.width)
                {
                    Dependencies.Resources.D35Objects.BigObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 500);
                    Dependencies.Resources.D35Objects.BigObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dependencies.Resources.D35Objects.BigObject.sprite.texture.width * 500 / Dependencies.Resources.D35Objects.BigObject.sprite.texture.height);
                }
                else
                {
                    Dependencies.Resources.D35Objects.BigObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 500);
                    Dependencies.Resources.D35Objects.BigObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dependencies.Resources.D35Objects.BigObject.sprite.texture.height * 500 / Dependencies.Resources.D35Objects.BigObject.sprite.texture.width);
                }
                if (Dependencies.Resources.D35Objects.SmallObject.sprite.texture.height > Dependencies.Resources.D35Objects.SmallObject.sprite.texture.width)
                {
                    // For example, altitudes 30 and 120 give proportion 0.25, so a portrait small
                    // sprite is 125 tall; with a 200×400 texture its width is 200*125/400 = 62.5,
                    // computed in float here.
                    Dependencies.Resources.D35Objects.SmallObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 500 * proportion);
                    Dependencies.Resources.D35Objects.
                        SmallObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dependencies.Resources.D35Objects.
                        SmallObject.sprite.texture.width * (500 * proportion) / Dependencies.Resources.D35Objects.SmallObject.sprite.texture.height);
                }
                else
                {
                    Dependencies.Resources.D35Objects.SmallObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 500 * proportion);
                    Dependencies.Resources.D35Objects.SmallObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dependencies.Resources.D35Objects.SmallObject.sprite.texture.height * (500 * proportion) / Dependencies.Resources.D35Objects.SmallObject.sprite.texture.width);
                }
            }
            else
            {
                // Mirror of the branch above: the small object is taller, so it takes the 500 size
                // and the big one is scaled by big/small.
                proportion = (float)decimal.Divide((decimal)selectedImages[randomBig]._altitude, (decimal)selectedImages[randomSmall]._altitude);
                if (Dependencies.Resources.D35Objects.SmallObject.sprite.texture.height > Dependencies.Resources.D35Objects.SmallObject.sprite.texture.width)
                {
                    Dependencies.Resources.D35Objects.SmallObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 500);
                    Dependencies.Resources.D35Objects.SmallObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dependencies.Resources.D35Objects.SmallObject.sprite.texture.width * 500 / Dependencies.Resources.D35Objects.SmallObject.sprite.texture.height);
                }
                else
                {
                    Dependencies.Resources.D35Objects.SmallObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 500);
                    Dependencies.Resources.D35Objects.SmallObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dependencies.Resources.D35Objects.SmallObject.sprite.texture.height * 500 / Dependencies.Resources.D35Objects.SmallObject.sprite.texture.width);
                }
                if (Dependencies.Resources.D35Objects.BigObject.sprite.texture.height > Dependencies.Resources.D35Objects.BigObject.sprite.texture.width)
                {
                    Dependencies.Resources.D35Objects.BigObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 500 * proportion);
                    Dependencies.Resources.D35Objects.BigObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Dependencies.Resources.D35Objects.BigObject.sprite.texture.width * (500 * proportion) / Dependencies.Resources.D35Objects.BigObject.sprite.texture.height);
                }
                else
                {
                    Dependencies.Resources.D35Objects.BigObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 500 * proportion);
                    Dependencies.Resources.D35Objects.BigObject.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Dependencies.Resources.D35Objects.BigObject.sprite.texture.height * (500 * proportion) / Dependencies.Resources.D35Objects.BigObject.sprite.texture.width);
                }
            }
        }

        /// <summary>
        /// Reactivates all answer buttons for the next statement.
        /// </summary>
        public override void ResetStatement()
        {
            Dependencies.MotorController.AllButtonsActivated();
        }

        /// <summary>
        /// Indices into the pool chosen for the current statement, written by GenerateStatement and
        /// read by SetStatementImages; they only make sense alongside that same list.
        /// </summary>
        private int randomSmall;
        private int randomBig;
        /// <summary>
        /// Pool and option-unit selector (0 kg, 1 g, 2 t); it keeps its value between calls.
        /// </summary>
        private int randomStatementType;
    }
}
