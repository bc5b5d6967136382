/*
 * Builds variation "217". A random Figures_Transparencia picture is shown tinted black, a point
 * marker moves to one of three preset positions, and the matching one of three translated options
 * is marked correct. ResetStatement re-enables all buttons before the base reset, and any other id
 * returns an empty Statement.
 */
using Core.TranslationModule.Components;
using UnityEngine;

namespace Contents.Motors.Motor1
{
    public class C27VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement action = new Motor1Controller.Statement();

            if (variationId == "217")
            {
                // randomIndex is 0, 1 or 2 and drives both the point's position and the correct
                // option, keeping the two in step.
                int randomIndex = Random.Range(0, 3);

                //Set up image
                Dependencies.Resources.ImageVariationContainer.gameObject.SetActive(true);
                Dependencies.Resources.C27Objects.Point.SetActive(true);
                var _imageSprites = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Figures_Transparencia);
                Dependencies.Resources.ImageVariationContainer.sprite = Dependencies.ImageGenerator.LoadAssetSync(_imageSprites[Random.Range(0, _imageSprites.Length)]._imageName);
                Dependencies.Resources.ImageVariationContainer.color = Color.black;
                Dependencies.MotorController.RecenterButtons3();
                // Index 0 places the point at PointPositions[0] and makes option 1 correct; index
                // 2 uses PointPositions[2] and option 3.
                Dependencies.Resources.C27Objects.Point.transform.position = Dependencies.Resources.C27Objects.PointPositions[randomIndex].transform.position;

                //Set up answer texts
                bool translationFound = false;
                // The three option texts come from translation keys; the found flag is ignored.
                action._OP1Text = TextTranslator.GetCurrentLanguageValue("S1673", 0, out translationFound);
                action._OP2Text = TextTranslator.GetCurrentLanguageValue("S1674", 0, out translationFound);
                action._OP3Text = TextTranslator.GetCurrentLanguageValue("S1675", 0, out translationFound);

                //Set up statement text
                Dependencies.MotorController.SetStatementText("S957");

                //Set up pressable images
                switch (randomIndex)
                {
                    case 0:
                        action._OP1Correcta = true;
                        action._OP2EsDescarta = true;
                        action._OP3EsDescarta = true;
                        break;
                    case 1:
                        action._OP2Correcta = true;
                        action._OP1EsDescarta = true;
                        action._OP3EsDescarta = true;
                        break;
                    case 2:
                        action._OP3Correcta = true;
                        action._OP2EsDescarta = true;
                        action._OP4EsDescarta = true;
                        break;
                }
            }

            return action;
        }

        /// <summary>
        /// Re-enables every answer button, then runs the shared reset.
        /// </summary>
        public override void ResetStatement()
        {
            Dependencies.MotorController.AllButtonsActivated();
            base.ResetStatement();
        }
    }
}
