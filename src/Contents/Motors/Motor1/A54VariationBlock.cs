/*
 * Builds a skip-counting question. A random count of 1 to 10 identical sprites is shown, and the
 * player picks their total when each is worth 2 (variation 463, chickens) or 5 (464, hands). Three
 * distinct wrong multiples are generated. The correct total goes to a random option among four,
 * and the wrong ones fill the rest in order. D54VariationsObjects is a serializable pair of
 * sprites for the two variations.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Contents.Motors.Motor1
{
  public class A54VariationBlock : VariationBlockM1
  {
    /// <summary>
    /// Replaced with a new Statement on every GenerateVariation call.
    /// </summary>
    private Motor1Controller.Statement _statement;

    protected override Motor1Controller.Statement GenerateVariation(string variation)
    {
      _statement = new Motor1Controller.Statement();

      Dependencies.NumberGenerator.TypeParameter = NumberGenerator.ParameterType.NumberRange;
      Dependencies.NumberGenerator._parameters = "1-10";
      // The cast turns the generator's result into the sprite count, the factor behind the correct
      // answer.
      int cellsToGenerate = (int) Dependencies.NumberGenerator.Generate();

      int multiplyBy = 0;
      Sprite sprite = null;
      // Only ids 463 and 464 set a sprite, a multiplier and the statement text.
      uint testUInt = uint.Parse(variation);
      switch (testUInt)
      {
        case 463: //Gallinetes
          sprite = Dependencies.Resources.D54Objects.chicken;
          multiplyBy = 2;
          Dependencies.MotorController.SetStatementText("S3896");
          break;
        case 464:
          sprite = Dependencies.Resources.D54Objects.hand;
          multiplyBy = 5;
          Dependencies.MotorController.SetStatementText("S3897");
          break; 
      }
      
      
      _statement._images = new Sprite[cellsToGenerate];
      for (int i = 0; i < cellsToGenerate; i++)
      {
        _statement._images[i] = sprite;
      }
      
      Dependencies.MotorController.AllButtonsActivated();
      
      // position 0 to 3 is the zero-based option that receives the correct total.
      int position = Random.Range(0, 4);

      int answerToFind= cellsToGenerate * multiplyBy;
      List<int> wrongAnswers = new List<int>();
      int wrongAnswer = -1;
      // Wrong answers are multiples 1 to 10 of the same factor, distinct from each other and from
      // the answer; e.g. 4 chickens give answer 8, and wrong ones might be 2, 14 and 20.
      do
      {
        wrongAnswer = Random.Range(1, 11) * multiplyBy;
      } while (wrongAnswer == answerToFind);
      
      wrongAnswers.Add(wrongAnswer);
      
      do
      {
        wrongAnswer = Random.Range(1, 11) * multiplyBy;
      } while (wrongAnswer == answerToFind || wrongAnswers.Contains(wrongAnswer));

      wrongAnswers.Add(wrongAnswer);

      do
      {
        wrongAnswer = Random.Range(1, 11) * multiplyBy;
      } while (wrongAnswer == answerToFind || wrongAnswers.Contains(wrongAnswer));

      wrongAnswers.Add(wrongAnswer);

      uint maxOptions = 4u;
      // Walks the four options in order. The correct slot gets the answer and flags two other
      // options as discards. Every other slot takes the front of wrongAnswers and removes it, so
      // each of the three wrong values is used once.
      for (int i = 0; i < maxOptions; i++)
      {
        if (i == position)
        {
          switch (i)
          {
            case 0:
              _statement._OP1Correcta = true;
              _statement._OP2EsDescarta = true;
              _statement._OP3EsDescarta = true;
              _statement._OP1Text = (cellsToGenerate * multiplyBy).ToString();
              break;
            case 1:
              _statement._OP2Correcta = true;
              _statement._OP1EsDescarta = true;
              _statement._OP3EsDescarta = true;
              _statement._OP2Text = (cellsToGenerate * multiplyBy).ToString();
              break;
            case 2:
              _statement._OP3Correcta = true;
              _statement._OP2EsDescarta = true;
              _statement._OP4EsDescarta = true;
              _statement._OP3Text = (cellsToGenerate * multiplyBy).ToString();
              break;
            case 3:
              _statement._OP4Correcta = true;
              _statement._OP2EsDescarta = true;
              _statement._OP3EsDescarta = true;
              _statement._OP4Text = (cellsToGenerate * multiplyBy).ToString();
              break;
          }
        }
        else
        {
          switch (i)
          {
            case 0:
              _statement._OP1Text = wrongAnswers[0].ToString();
              wrongAnswers.RemoveAt(0);
              break;
            case 1:
              _statement._OP2Text = wrongAnswers[0].ToString();
              wrongAnswers.RemoveAt(0);
              break;
            case 2:
              _statement._OP3Text = wrongAnswers[0].ToString();
              wrongAnswers.RemoveAt(0);
              break;
            case 3:
              _statement._OP4Text = wrongAnswers[0].ToString();
              wrongAnswers.RemoveAt(0);
              break;
          }
        }
      }
      
      Dependencies.MotorController.SetTextSize(100,100);
      return _statement;
    }
    
    [System.Serializable]
    public struct D54VariationsObjects
    {
      public Sprite chicken;
      public Sprite hand;
    }
  }
}
