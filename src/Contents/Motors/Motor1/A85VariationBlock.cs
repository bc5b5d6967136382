/*
 * Builds a counting question for variation 112. Four distinct even numbers from 2 to 38 become the
 * options, and one of them is chosen as correct. The statement then receives half that many copies
 * of a single fruit image, so the correct option equals twice the picture count. The grid cell
 * size and spacing are set here, before the images are laid out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor1
{
    public class A85VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            switch (variationId)
            {
                case "112":
                    List<string> responses = new List<string>();

                    Dependencies.NumberGenerator._parameterType = NumberGenerator.ParameterType.NumberRange;
                    Dependencies.NumberGenerator._parameters = "1-40";

                    Dependencies.MotorController.SetTextSize(100, 100);
                    Dependencies.Resources.GridLayoutGroup.cellSize = Vector2.one * 100f;
                    Dependencies.Resources.GridLayoutGroup.spacing = new Vector2(10, 25);

                    List<int> evenNumbersDB = new List<int>();
                    int number = 0;
                    
                    // Collects the 19 even numbers from 2 to 38; i stops before reaching 40.
                    for (int i = 2; i < 40; i += 2)
                    {
                        evenNumbersDB.Add(i);
                    }
                    
                    // Each pick removes its value from evenNumbersDB, so the four options are
                    // distinct and rnd is always a valid index into the shrinking list.
                    for(int i = 0; i < 4; i++) 
                    {
                        int rnd = UnityEngine.Random.Range(0, evenNumbersDB.Count);
                        if(i == 0)
                        {
                            statement._OP1Text = evenNumbersDB[rnd].ToString();
                            responses.Add(statement._OP1Text);
                            evenNumbersDB.RemoveAt(rnd);
                        }
                        else if (i == 1)
                        {
                            statement._OP2Text = evenNumbersDB[rnd].ToString();
                            responses.Add(statement._OP2Text);
                            evenNumbersDB.RemoveAt(rnd);
                        }
                        else if (i == 2)
                        {
                            statement._OP3Text = evenNumbersDB[rnd].ToString();
                            responses.Add(statement._OP3Text);
                            evenNumbersDB.RemoveAt(rnd);
                        }
                        else if (i == 3)
                        {
                            statement._OP4Text = evenNumbersDB[rnd].ToString();
                            responses.Add(statement._OP4Text);
                            evenNumbersDB.RemoveAt(rnd);
                        }
                    }

                    Dependencies.MotorController.SetStatementText("S833");
                    // 1 to 4 selects the correct option; two of the other three options are
                    // flagged as discarded.
                    int rndResp = UnityEngine.Random.Range(1, 5);
                    
                    switch (rndResp)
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

                    // The correct option's text is parsed back to a number, e.g. 14, which yields
                    // 7 images below.
                    number = int.Parse(responses[ rndResp - 1]);
                     
                    // Only one image is requested, and every slot of the array references that
                    // same sprite.
                    var images = Dependencies.ImageGenerator.GetImagesByCategory(ImageAttributes.Category.Aliments_Fruites, 1);
                    statement._images = new Sprite[number / 2];

                    for (int i = 0; i < (number / 2); i++)
                    {
                        statement._images[i] = images[0];
                    }

                

                    break;

            }
            return statement;
        }
        /// <summary>
        /// Reactivates every answer button before the next statement is shown.
        /// </summary>
        public override void ResetStatement()
        {
            Dependencies.MotorController.AllButtonsActivated();
        }
    }
}
