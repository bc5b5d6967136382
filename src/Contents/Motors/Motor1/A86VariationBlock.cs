/*
 * Builds a counting question for variation 113. The shared number generator, configured as
 * MultiplierOfRange with "2-20-2", supplies four distinct option values, and one is picked as
 * correct. The statement then shows twice that many copies of one fruit image, so the correct
 * option equals half the picture count. The grid cell size and spacing are set before the images
 * are laid out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor1
{
    public class A86VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            switch (variationId)
            {
                case "113":
                    List<string> responses = new List<string>();

                    Dependencies.MotorController.SetTextSize(100, 100);
                    Dependencies.Resources.GridLayoutGroup.cellSize = Vector2.one * 80f;
                    Dependencies.Resources.GridLayoutGroup.spacing = new Vector2(10, 25);

                    Dependencies.NumberGenerator._parameterType = NumberGenerator.ParameterType.MultiplierOfRange;
                    Dependencies.NumberGenerator._parameters = "2-20-2";

                    // Each later option is regenerated until its text is not yet in responses, so
                    // the four options are distinct. This requires the generator to be able to
                    // return at least four different values.
                    statement._OP1Text = ((int)Dependencies.NumberGenerator.Generate()).ToString();
                    responses.Add(statement._OP1Text);
                    do
                    {
                        statement._OP2Text = ((int)Dependencies.NumberGenerator.Generate()).ToString();
                    } while (responses.Contains(statement._OP2Text));
                    responses.Add(statement._OP2Text);
                    do
                    {
                        statement._OP3Text = ((int)Dependencies.NumberGenerator.Generate()).ToString();
                    } while (responses.Contains(statement._OP3Text));
                    responses.Add(statement._OP3Text);
                    do
                    {
                        statement._OP4Text = ((int)Dependencies.NumberGenerator.Generate()).ToString();
                    } while (responses.Contains(statement._OP4Text));
                    responses.Add(statement._OP4Text);

                    Dependencies.MotorController.SetStatementText("S834"); 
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

                    // The correct option's text is parsed back to a number, e.g. 6, which yields
                    // 12 images below.
                    int number = int.Parse(responses[rndResp -1]);

                    var images = Dependencies.ImageGenerator.GetImagesByCategory(ImageAttributes.Category.Aliments_Fruites, 1);
                    // The array length is twice the correct value, and every slot holds the single
                    // requested sprite.
                    statement._images = new Sprite[number * 2];

                    for (int i = 0; i < (number * 2); i++)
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
