/*
 * Builds variation "111", a two-button halving puzzle. One picture from the prepared-food category
 * is shown on both answer buttons. Each button image is drawn as a horizontally filled sprite. The
 * correct button is filled exactly half. The other button is filled to a quarter or three
 * quarters, chosen at random.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor1
{
    public class C33VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            var statement = new Motor1Controller.Statement();

            switch (variationId)
            {
                case "111":
                    List<int> usedIndexs = new List<int>();
                    // Doubles the grid's scale so the two filled images are large enough to
                    // compare.
                    Dependencies.Resources.GridLayoutGroup.transform.localScale = Vector3.one * 2f;

                    int category = Dependencies.ImageGenerator.GetCategoryImagesCount(ImageAttributes.Category.Aliments_Elaborats);

                    #region Statement Logic

                    Dependencies.MotorController.SetStatementText("S832");
                    Dependencies.MotorController.RecenterButtons2();

                    // The list starts empty, so the first pass always adds a value and the loop
                    // runs once. That value is a NumberOfPictures entry, not the random index
                    // itself, and it is later passed to GetPictureByIntegerAndCategory.
                    while (usedIndexs.Count < 1)
                    {
                        int func1 = UnityEngine.Random.Range(0, category);
                        int func2 = Dependencies.ImageGenerator.NumberOfPictures[func1];

                        if (!usedIndexs.Contains(func2))
                            usedIndexs.Add(func2);
                    }

                    #endregion

                    #region Operations

                    // Random.Range with integer bounds excludes the maximum, so this yields 1 or 2
                    // and selects which of the two buttons is correct.
                    int randomInd = UnityEngine.Random.Range(1, 3);
                    statement._images = new Sprite[]
                    {
                        Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(usedIndexs[0], ImageAttributes.Category.Aliments_Elaborats)._imageName),
                    };
                    switch (randomInd)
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

                    statement._OP1Imatge = statement._images[0];
                    statement._OP2Imatge = statement._images[0];

                    Image ops = Dependencies.Resources.ButtonComponents[0].LittleImage;
                    // The correct button gets a fill of 0.5. The other gets 0.75 or 0.25 with
                    // equal chance, so its fill is never the half fill.
                    ops.fillAmount = statement._OP1Correcta ? 0.5f : Random.Range(0, 2) == 0 ? 0.75f : 0.25f;
                    ops.fillMethod = Image.FillMethod.Horizontal;
                    ops.type = Image.Type.Filled;
                    ops.color = Color.white;

                    Image ops2 = Dependencies.Resources.ButtonComponents[1].LittleImage;
                    ops2.fillAmount = statement._OP2Correcta ? 0.5f : Random.Range(0, 2) == 0 ? 0.75f : 0.25f;
                    ops2.fillMethod = Image.FillMethod.Horizontal;
                    ops2.type = Image.Type.Filled;
                    ops2.color = Color.white;

                    break;

                    #endregion
            }
            return statement;
        }

        public override void ResetStatement()
        {
            // Re-enables the answer buttons through the motor controller so the next statement
            // starts with them usable.
            Dependencies.MotorController.AllButtonsActivated();
        }
    }
}
