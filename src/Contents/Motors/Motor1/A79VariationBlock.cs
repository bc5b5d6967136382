/*
 * Builds a picture-subtraction statement for variations "72" and "73". Four subtractions are
 * generated with distinct first generator parameters from 1 to 4, and each option shows its
 * operation followed by " = " and the computed difference. One option is picked as correct, and a
 * single sprite is repeated once for each unit of that operation's first operand. AddImagesToGrid
 * later reads the correct option's text back from the controller's TargetStatement, parses the
 * number after '=', and crosses out the images from that index on. It therefore depends on the
 * text format written here.
 */
using System.Collections.Generic;
using Contents.Motors.Motor1.A76;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor1
{
    public class A79VariationBlock : VariationBlockM1
    {
        /// <summary>
        /// Only "72" and "73" fill the statement. Other ids return a Statement without options or
        /// images.
        /// </summary>
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            switch (variationId)
            {
                //primera linea
                case "72":
                //segunda linea
                case "73":
                {
                    // Subtraction-by-result mode at text size 45. The parameter string is set on
                    // each pass of the loop below.
                    Dependencies.OperationGenerator._parameterType = OperationGenerator.ParameterType.ResultatResta;
                    Dependencies.MotorController.SetTextSize(45, 100);

                    var parameter = 0;
                    OperationGenerator.OperationsValors[] operationsValueses =
                        new OperationGenerator.OperationsValors[4];
                    List<int> list = new List<int>();
                    List<int> usedParameters = new List<int>();
                    // Builds four subtractions whose first generator parameter is a distinct value
                    // from 1 to 4, recorded in usedParameters.
                    while (list.Count < 4)
                    {
                        int draws = 0;
                        while (list.Count < 20)
                        {
                            parameter = Random.Range(1, 5);
                            if (!usedParameters.Contains(parameter))
                            {
                                break;
                            }

                            draws++;
                        }

                        // "72" uses "<p>-2-1-10" with 150-unit grid cells, and "73" uses
                        // "<p>-2-10-20" with 100-unit cells.
                        if (variationId == "72")
                        {
                            Dependencies.Resources.GridLayoutGroup.cellSize = 150 * Vector2.one;
                            Dependencies.OperationGenerator._parameters = $"{parameter}-2-1-10";
                        }
                        else if (variationId == "73")
                        {
                            Dependencies.Resources.GridLayoutGroup.cellSize = 100 * Vector2.one;
                            Dependencies.OperationGenerator._parameters = $"{parameter}-2-10-20";
                        }

                        // Each pass adds one entry to both lists, so usedParameters.Count is the
                        // index of the next free slot.
                        operationsValueses[usedParameters.Count] =
                            (OperationGenerator.OperationsValors)Dependencies.OperationGenerator.Generate();
                        list.Add(1);
                        usedParameters.Add(parameter);
                    }

                    // The difference after '=' is computed here as operands[0] - operands[1], not
                    // taken from the generator. AddImagesToGrid parses it back.
                    statement._OP1Text =
                        $"{operationsValueses[0].operands[0]}{operationsValueses[0].operation}{operationsValueses[0].operands[1]} = {operationsValueses[0].operands[0] - operationsValueses[0].operands[1]}";
                    statement._OP2Text =
                        $"{operationsValueses[1].operands[0]}{operationsValueses[1].operation}{operationsValueses[1].operands[1]} = {operationsValueses[1].operands[0] - operationsValueses[1].operands[1]}";
                    statement._OP3Text =
                        $"{operationsValueses[2].operands[0]}{operationsValueses[2].operation}{operationsValueses[2].operands[1]} = {operationsValueses[2].operands[0] - operationsValueses[2].operands[1]}";
                    statement._OP4Text =
                        $"{operationsValueses[3].operands[0]}{operationsValueses[3].operation}{operationsValueses[3].operands[1]} = {operationsValueses[3].operands[0] - operationsValueses[3].operands[1]}";
                    Dependencies.MotorController.SetStatementText("S1799", null);
                    // The integer Random.Range excludes 5, so the correct slot is 1 to 4.
                    int correctOption = Random.Range(1, 5);

                    switch (correctOption)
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

                    parameter = usedParameters[correctOption - 1];

                    // Fetches one sprite and repeats it operands[0] times. For example, 7 - 3 = 4
                    // yields seven images.
                    var sprites = Dependencies.ImageGenerator.GetImagesByCategory(ImageAttributes.Category.Aliments_Elaborats, 1);
                    statement._images = new Sprite[operationsValueses[correctOption - 1].operands[0]];
                    for (int j = 0; j < statement._images.Length; j++)
                    {
                        statement._images[j] = sprites[0];
                    }

                    break;
                }
            }

            return statement;
        }

        public override void ResetStatement() => Dependencies.MotorController.AllButtonsActivated();

        /// <summary>
        /// Finds the text of the option marked correct and reads its difference. It instantiates
        /// one grid image per sprite and overlays a black X child on each image whose index is at
        /// least the difference. For 7 - 3 = 4, images 4, 5 and 6 are crossed out, three in all.
        /// Always returns true.
        /// </summary>
        public override bool AddImagesToGrid(string variationId)
        {
            Image image = null;
            int imageIndex = 0;
            int difference = -1;
            string text = string.Empty;
            if (Dependencies.MotorController.TargetStatement._OP1Correcta)
            {
                text = Dependencies.MotorController.TargetStatement._OP1Text;
            }
            else if (Dependencies.MotorController.TargetStatement._OP2Correcta)
            {
                text = Dependencies.MotorController.TargetStatement._OP2Text;
            }
            else if (Dependencies.MotorController.TargetStatement._OP3Correcta)
            {
                text = Dependencies.MotorController.TargetStatement._OP3Text;
            }
            else if (Dependencies.MotorController.TargetStatement._OP4Correcta)
            {
                text = Dependencies.MotorController.TargetStatement._OP4Text;
            }

            // Needs an option marked correct and text containing '='. int.Parse accepts the
            // leading space left after the split.
            difference = int.Parse(text.Split('=')[1]);
            foreach (var sprite in Dependencies.MotorController.TargetStatement._images)
            {
                image = Object.Instantiate(Dependencies.Resources.ImageContainerPrefab, Dependencies.Resources.GridLayout);
                image.gameObject.SetActive(true);
                image.sprite = sprite;
                Dependencies.MotorController.InstantiatedImages.Add(image.gameObject);
                if (difference != -1 && imageIndex >= difference)
                {
                    // The X is parented to the grid image, reset to its origin and unit scale, and
                    // tinted black.
                    image = Object.Instantiate(Dependencies.Resources.ImageContainerPrefab, image.transform);
                    image.transform.localPosition = Vector3.zero;
                    image.transform.localScale = Vector3.one;
                    image.gameObject.SetActive(true);
                    image.sprite = Dependencies.Resources.XImage;
                    image.color = Color.black;
                    // The smaller "73" cells get a 100-unit X offset up and to the left.
                    if (variationId == "73")
                    {
                        image.rectTransform.sizeDelta = new Vector2(100f, 100f);
                        image.rectTransform.localPosition = new Vector3(-25f, 25f, 0f);
                    }
                }

                imageIndex++;
            }

            return true;
        }
    }
}
