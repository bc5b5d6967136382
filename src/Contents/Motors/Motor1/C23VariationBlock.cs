/*
 * Builds the grid-coordinate question for variations "139" and "140". A grid picture is loaded,
 * and four distinct grid coordinates become the four answer texts. A fruit prefab is placed on the
 * cell of one of those coordinates, and that option is marked correct; variation "140" adds a
 * second fruit as a distractor. AddImagesToGrid then shows the grid picture tinted black, and
 * ResetStatement re-enables the answer buttons before the base reset. Any other variation id
 * returns an empty Statement.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor1
{
    public class C23VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement action = new Motor1Controller.Statement();

            if (variationId == "139" || variationId == "140")
            {
                // Removes any sprite object left by a previous statement so that only this
                // statement's objects stay on screen.
                if (Dependencies.MotorController.NewSpriteObject)
                    Object.Destroy(Dependencies.MotorController.NewSpriteObject);

                Dependencies.MotorController.SetTextSize(90, 100);
                Dependencies.MotorController.SetStatementText("S863");

                // Sets up the generator so each Generate() call returns a coordinate string; the
                // code below reads character 0 as a column letter A–E and character 1 as a row
                // digit.
                Dependencies.NumberGenerator._parameters = "5-5";
                string[] names = new string[4];

                Dependencies.NumberGenerator._parameterType = NumberGenerator.ParameterType.Coordinates;
                Dependencies.Resources.GridLayoutGroup.transform.localScale = Vector3.one * 3;

                // The first Graelles picture becomes the statement's only image; AddImagesToGrid
                // places it in the grid layout later.
                action._images = new Sprite[] { Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(0, ImageAttributes.Category.Graelles)._imageName) };

                Vector2 objectPrefabCoordinates = Vector2.zero;
                // Each grid cell is 79 units apart, and grileCenter is the local position of cell
                // (0,0). Columns grow to the right and rows grow downwards from there.
                int gridDistanceSinceCenter = 79;
                Vector3 grileCenter = new Vector3(-145f, 160f, 0);


                int fraccionObjectIndex;
                int fruitNormalIndex;

                System.Collections.Generic.List<string> fractions = new System.Collections.Generic.List<string>();
                System.Collections.Generic.List<string> coordinates = new System.Collections.Generic.List<string>();

                string fractionAdder = string.Empty;

                // Collects four coordinates. The inner loop redraws until the value is not already
                // in coordinates, so the four answer options are distinct. fractions grows in step
                // with coordinates and only serves as the count that ends the outer loop.
                for (int i = 0; fractions.Count < 4; i++)
                {
                    int timeout = 0;
                    while (fractions.Count < 20)
                    {
                        fractionAdder = (string)Dependencies.NumberGenerator.Generate();

                        if (!coordinates.Contains(fractionAdder))
                            break;

                        timeout++;
                    }
                   
                    names[coordinates.Count] = (string)Dependencies.NumberGenerator.Generate();
                    fractions.Add(string.Empty + ' ');
                    coordinates.Add(fractionAdder);
                }

                // Chooses which of the four coordinates holds the fruit, and therefore which
                // option is correct.
                fraccionObjectIndex = Random.Range(0, 4);

                fruitNormalIndex = Random.Range(0, 4);

                // Maps the column letter to a zero-based column: A is 0 through E is 4. Any other
                // letter leaves x at 0.
                if (coordinates[fraccionObjectIndex][0] == 'A')
                {
                    objectPrefabCoordinates.x = 0;
                }
                else if (coordinates[fraccionObjectIndex][0] == 'B')
                {
                    objectPrefabCoordinates.x = 1;
                }
                else if (coordinates[fraccionObjectIndex][0] == 'C')
                {
                    objectPrefabCoordinates.x = 2;
                }
                else if (coordinates[fraccionObjectIndex][0] == 'D')
                {
                    objectPrefabCoordinates.x = 3;
                }
                else if (coordinates[fraccionObjectIndex][0] == 'E')
                {
                    objectPrefabCoordinates.x = 4;
                }

                // Converts the row digit to a zero-based row. For example, "C4" gives column 2 and
                // row 3.
                objectPrefabCoordinates.y = (float)(char.GetNumericValue(coordinates[fraccionObjectIndex][1]) - 1);

                GameObject objectPrefab = Object.Instantiate(Dependencies.Resources.FruitsPrefab, Dependencies.MotorController.transform.gameObject.transform.position, Quaternion.identity, Dependencies.Resources.PrefabContainer.transform);
                objectPrefab.transform.localScale = Vector3.one * 0.75f;

                objectPrefab.GetComponent<Image>().sprite = Dependencies.ImageGenerator.GetImagesByCategoryAndInteger(1, ImageAttributes.Category.Aliments_Fruites, 2) [0];
                objectPrefab.SetActive(true);
                // For "C4" the fruit lands at (-145 + 2*79, 160 - 3*79), which is (13, -77).
                objectPrefab.transform.localPosition = new Vector3(grileCenter.x + (objectPrefabCoordinates.x * gridDistanceSinceCenter), grileCenter.y - (objectPrefabCoordinates.y * gridDistanceSinceCenter));

                if (variationId == "140")
                {
                    Vector2 secondPrefabCoordinates = Vector2.zero;
                    int timeout = 0;
                    // Draws values in 0–3 until one differs from fraccionObjectIndex, so the
                    // second fruit's column comes from a different coordinate than the first
                    // fruit's.
                    while (fruitNormalIndex < 20)
                    {
                        fruitNormalIndex = Random.Range(0, 4);

                        if (fruitNormalIndex != fraccionObjectIndex)
                            break;
                        timeout++;
                    }

                    if (coordinates[fruitNormalIndex][0] == 'A')
                    {
                        secondPrefabCoordinates.x = 0;
                    }
                    else if (coordinates[fruitNormalIndex][0] == 'B')
                    {
                        secondPrefabCoordinates.x = 1;
                    }
                    else if (coordinates[fruitNormalIndex][0] == 'C')
                    {
                        secondPrefabCoordinates.x = 2;
                    }
                    else if (coordinates[fruitNormalIndex][0] == 'D')
                    {
                        secondPrefabCoordinates.x = 3;
                    }
                    else if (coordinates[fruitNormalIndex][0] == 'E')
                    {
                        secondPrefabCoordinates.x = 4;
                    }

                    secondPrefabCoordinates.y = (float)(char.GetNumericValue(coordinates[fraccionObjectIndex][1]) - 1);

                    GameObject objectPrefab2 = Object.Instantiate(Dependencies.Resources.FruitsPrefab, Dependencies.MotorController.transform.gameObject.transform.position, Quaternion.identity, Dependencies.Resources.PrefabContainer.transform);
                    objectPrefab2.transform.localScale = Vector3.one * 0.75f;

                    objectPrefab2.GetComponent<Image>().sprite = Dependencies.ImageGenerator.GetImagesByCategoryAndInteger(4, ImageAttributes.Category.Aliments_Fruites, 3)[0];
                    objectPrefab2.SetActive(true);

                    // If both fruits would share one cell, the second moves one row. It moves up
                    // when its row is above 0 and down otherwise: row 3 becomes 2, and row 0
                    // becomes 1.
                    if(secondPrefabCoordinates.x == objectPrefabCoordinates.x && objectPrefabCoordinates.y == secondPrefabCoordinates.y)
                    {
                        secondPrefabCoordinates.y = secondPrefabCoordinates.y > 0 ? secondPrefabCoordinates.y -= 1 : secondPrefabCoordinates.y += 1;
                    }

                    objectPrefab2.transform.localPosition = new Vector3(grileCenter.x + (secondPrefabCoordinates.x * gridDistanceSinceCenter), grileCenter.y - (secondPrefabCoordinates.y * gridDistanceSinceCenter));
                }

                // Options 1–4 show the coordinates in the order they were generated, so option k
                // corresponds to coordinates[k-1].
                action._OP1Text = coordinates[0];
                action._OP2Text = coordinates[1];
                action._OP3Text = coordinates[2];
                action._OP4Text = coordinates[3];

                // The option holding the fruit's coordinate is marked correct, and the other three
                // are marked as discarded.
                switch (fraccionObjectIndex + 1)
                {
                    case 1:
                        action._OP1Correcta = true;
                        action._OP2EsDescarta = true;
                        action._OP3EsDescarta = true;
                        action._OP4EsDescarta = true;
                        break;
                    case 2:
                        action._OP2Correcta = true;
                        action._OP1EsDescarta = true;
                        action._OP3EsDescarta = true;
                        action._OP4EsDescarta = true;
                        break;
                    case 3:
                        action._OP3Correcta = true;
                        action._OP2EsDescarta = true;
                        action._OP4EsDescarta = true;
                        action._OP1EsDescarta = true;
                        break;
                    case 4:
                        action._OP4Correcta = true;
                        action._OP2EsDescarta = true;
                        action._OP3EsDescarta = true;
                        action._OP1EsDescarta = true;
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

        /// <summary>
        /// Puts the current TargetStatement images into the grid layout and tints the first
        /// instantiated one black. It returns true whatever the variation id is.
        /// </summary>
        public override bool AddImagesToGrid(string variationId)
        {
            Dependencies.MotorController.AddImagesToGridLayout(Dependencies.MotorController.TargetStatement._images);
            Dependencies.MotorController.InstantiatedImages[0].GetComponent<Image>().color = Color.black;
            return true;
        }
    }
}
