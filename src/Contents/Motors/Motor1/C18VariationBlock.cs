/*
 * Builds a four-option picture statement for variations 137 and 138 from the Figures_Trazos image
 * category, then lays its images out on a grid. GenerateVariation draws four different picture
 * numbers: below 8 for 137, 8 or above for 138, never 25 or 26. It marks one random option correct
 * and two others discarded. It puts that option's sprite plus pictures 25 and 26 into a three-slot
 * array. AddImagesToGrid sends MotorController.TargetStatement._images to the grid and then
 * mirrors, rotates, tints and resizes the first three instantiated images. Any other variation id
 * yields an empty statement.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace Contents.Motors.Motor1
{
    public class C18VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();
            int randomNumber = 0;
            // Only these two ids fill the statement; for any other id every option field is left
            // at its default.
            if (variationId == "137" || variationId == "138")
            {
                Dependencies.MotorController.SetStatementText("S860");


                List<int> targetIntegers = new List<int>();

                var count = Dependencies.ImageGenerator.GetCategoryImagesCount(ImageAttributes.Category.Figures_Trazos);
                // The loop has no attempt limit. It ends only after four distinct qualifying
                // numbers are accepted, so the category must hold at least four usable numbers in
                // the chosen range.
                for (int i = 0; targetIntegers.Count < 4; i++)
                {
                    // The integer Random.Range excludes its upper bound, so the index runs from 0
                    // to count - 1 into NumberOfPictures.
                    int someNumber = Random.Range(0, count);
                    int randomTargetNumber = Dependencies.ImageGenerator.NumberOfPictures[someNumber];

                    //QUE SEAAN TODOS DIFERENTES
                    if (variationId == "137")
                    {
                        if (!targetIntegers.Contains(randomTargetNumber) && randomTargetNumber < 8 && randomTargetNumber != 25 && randomTargetNumber != 26)
                        {
                            targetIntegers.Add(randomTargetNumber);
                        }
                    }
                    else if (variationId == "138")
                    {
                        if (!targetIntegers.Contains(randomTargetNumber) && randomTargetNumber >= 8 && randomTargetNumber != 25 && randomTargetNumber != 26)
                        {
                            targetIntegers.Add(randomTargetNumber);
                        }
                    }




                }
                // The upper bound is exclusive, so this picks the correct option from 1 to 4.
                randomNumber = Random.Range(1, 5);

                statement._OP1Imatge =
                    Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(targetIntegers[0], ImageAttributes.Category.Figures_Trazos)._imageName);
                statement._OP2Imatge =
                    Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(targetIntegers[1], ImageAttributes.Category.Figures_Trazos)._imageName);
                statement._OP3Imatge =
                    Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(targetIntegers[2], ImageAttributes.Category.Figures_Trazos)._imageName);
                statement._OP4Imatge =
                    Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(targetIntegers[3], ImageAttributes.Category.Figures_Trazos)._imageName);

				// Tints the small image on each of the first four button components black, so
				// ButtonComponents needs at least four entries.
				for (int i = 0; i < 4; i++)
				{
                    Dependencies.Resources.ButtonComponents[i].LittleImage.color = Color.black;
				}


				// Two of the three wrong options are marked discarded, which leaves exactly one
				// other option in play. For example, 3 makes option 3 correct and discards options
				// 2 and 4, so option 1 remains.
				switch (randomNumber)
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

                // Slot 0 is left empty here and is filled below with the correct option's sprite.
                statement._images = new Sprite[3];
                statement._images[1] =
                    Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(25, ImageAttributes.Category.Figures_Trazos)._imageName);
                statement._images[2] =
                    Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(26, ImageAttributes.Category.Figures_Trazos)._imageName);

                // This repeats the switch's choice, so slot 0 always shows the same picture as the
                // correct option.
                if (randomNumber == 1)
                {
                    statement._images[0] = statement._OP1Imatge;
                }
                else if (randomNumber == 2)
                {
                    statement._images[0] = statement._OP2Imatge;
                }
                else if (randomNumber == 3)
                {
                    statement._images[0] = statement._OP3Imatge;
                }
                else if (randomNumber == 4)
                {
                    statement._images[0] = statement._OP4Imatge;
                }
            }
            return statement;
        }

        public override void ResetStatement()
        {
            // Re-enables every answer button before the next statement is shown.
            Dependencies.MotorController.AllButtonsActivated();

        }

        public override bool AddImagesToGrid(string variationId)
        {
            Dependencies.MotorController.AddImagesToGridLayout(Dependencies.MotorController.TargetStatement._images);

			// A scale of -1 on every axis mirrors the whole grid. The rotations below apply to
			// children of this mirrored parent.
			Dependencies.Resources.GridLayout.transform.localScale = -Vector3.one;
			// This line and the next index InstantiatedImages directly, so at least three images
			// must have been instantiated by the call above.
			Dependencies.MotorController.InstantiatedImages[2].transform.Rotate(180, 180, 0);
			Dependencies.MotorController.InstantiatedImages[0].transform.Rotate(180, 0, 0);

			Dependencies.Resources.GridLayoutGroup.spacing = new Vector2(50, 25);
			Dependencies.Resources.GridLayoutGroup.cellSize = new Vector2(200, 200);

			Dependencies.MotorController.InstantiatedImages[0].GetComponent<Image>().color = Color.black;
			Dependencies.MotorController.InstantiatedImages[1].GetComponent<Image>().color = Color.grey;

			// Stretches the middle image to three times its height while keeping its width.
			Dependencies.MotorController.InstantiatedImages[1].GetComponent<RectTransform>().localScale = new Vector3(1, 3, 1);

			// Returns true regardless of variationId.
			return true;
        }
    }
}
