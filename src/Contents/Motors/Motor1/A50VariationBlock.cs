/*
 * Builds four-option number-recognition questions for variations "4" to "7". Four distinct
 * generated numbers become the option texts, one is chosen as correct, and a per-variation handler
 * fills the image array with pictures that represent the correct number. Shared fields carry state
 * from GenerateVariation into the handlers: _stringList holds the options and _randomAnswer the
 * correct position, so the handler must run after both are set. Variation "4" shows one picture
 * for 1-10, "5" splits 11-20 into a ten and a remainder, and "6" and "7" build 20-99 from several
 * tens pictures plus a units picture.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor1
{
  public class A50VariationBlock : VariationBlockM1
  {
    /// <summary>
    /// Re-rolled at the start of every GenerateVariation; Range(1, 5) gives 1 to 4, the correct
    /// option's position.
    /// </summary>
    private int _randomAnswer = UnityEngine.Random.Range(1,5);
    /// <summary>
    /// Category counts for Variation4Logic: 3 categories for results up to _rangeThreshold, 2 above
    /// it.
    /// </summary>
    private int _highestRange = 3;
    private int _lowestRange = 2;
    private int _rangeThreshold = 5;
    private List<string> _stringList = new List<string>();
    private int _result;
    private int _randomImage;
    private int _maxRange;
    private Sprite[] _spriteResults;

    protected override Motor1Controller.Statement GenerateVariation(string variation)
    {
      Motor1Controller.Statement statement = new Motor1Controller.Statement();

      _randomAnswer = UnityEngine.Random.Range(1,5);
      
      Dependencies.MotorController.SetTextSize(80,100);

      Dependencies.NumberGenerator._parameterType = NumberGenerator.ParameterType.NumberRange;

      Dependencies.Resources.GridLayoutGroup.spacing = new Vector2(5,-100);
      Dependencies.Resources.GridLayoutGroup.cellSize = new Vector2(300, 300);
      Dependencies.Resources.GridLayoutGroup.padding.top = -50;
      
      System.Action<Motor1Controller.Statement> config = null;
      
      // Only ids 4 to 7 assign a handler and a number range; 6 and 7 share Variation6Logic and
      // differ only in range and cell size.
      switch (variation)
      {
        case "4":
          Dependencies.NumberGenerator._parameters = "1-10";
          config = Variation4Logic;
          break;
        
        case "5":
          Dependencies.NumberGenerator._parameters = "11-20";
          config = Variation5Logic;
          break;
        
        case "6":
          Dependencies.NumberGenerator._parameters = "20-50";
          Dependencies.Resources.GridLayoutGroup.cellSize = new Vector2(250, 250);
          config = Variation6Logic;
          break;
        
        case "7":
          Dependencies.NumberGenerator._parameters = "50-99";
          Dependencies.Resources.GridLayoutGroup.cellSize = new Vector2(200, 200);
          config = Variation6Logic;
          break;
      }

      int repeatingCount = 4;
      int iter = 0;
      _stringList.Clear();

      // Keeps drawing until four distinct strings are collected, so the range must hold at least
      // four values.
      while (_stringList.Count < repeatingCount)
      {
        var generateListElement = Dependencies.NumberGenerator.Generate().ToString();
        if(!_stringList.Contains(generateListElement))
        {
          _stringList.Add(generateListElement);
        }

        iter++;
      }

      string[] ops = new string[4];

      // Copies the first one or two characters of each string; e.g. "7" stays "7" and "45" stays
      // "45", which covers every number up to 99.
      for (int i = 0; i < ops.Length; i++)
      {
        if (_stringList[i].Length == 1)
        {
          ops[i] = string.Format("{0}", _stringList[i][0]);
        }
        else
        {
          ops[i] = string.Format("{0}{1}", _stringList[i][0], _stringList [i][1]);
        }
      }
      
      statement._OP1Text = ops[0];
      statement._OP2Text = ops[1];
      statement._OP3Text = ops[2];
      statement._OP4Text = ops[3];
      
      Dependencies.MotorController.SetStatementText("S815");

      switch (_randomAnswer)
      {
        case 1:
          statement._OP1Correcta = true;
          statement._OP2EsDescarta = true;
          statement._OP3EsDescarta = true;
          statement._OP4EsDescarta = true;
          break;
        case 2:
          statement._OP2Correcta = true;
          statement._OP1EsDescarta = true;
          statement._OP3EsDescarta = true;
          statement._OP4EsDescarta = true;
          break;
        case 3:
          statement._OP3Correcta = true;
          statement._OP2EsDescarta = true;
          statement._OP4EsDescarta = true;
          statement._OP1EsDescarta = true;
          break;
        case 4:
          statement._OP4Correcta = true;
          statement._OP2EsDescarta = true;
          statement._OP3EsDescarta = true;
          statement._OP1EsDescarta = true;
          break;
      }
      
      // Runs last because each handler reads _stringList and _randomAnswer, both set above.
      config.Invoke(statement);
      
      
      return statement;
    }

    private void Variation4Logic(Motor1Controller.Statement statement)
    {
      _result = int.Parse(_stringList[_randomAnswer - 1]);

      // e.g. result 8 exceeds 5, so _maxRange is 2 and only Ous or CollaretBoles can be chosen;
      // result 4 also allows Mans.
      _maxRange = _result > _rangeThreshold ? _lowestRange : _highestRange;

      _randomImage = UnityEngine.Random.Range(0, _maxRange);
                

      if (_randomImage == 0)
      {
        _spriteResults = Dependencies.ImageGenerator.GetImagesByCategoryAndInteger(_result, ImageAttributes.Category.Ous);
      }
      else if (_randomImage == 1)
      {
        _spriteResults = Dependencies.ImageGenerator.GetImagesByCategoryAndInteger(_result, ImageAttributes.Category.CollaretBoles);
      }
      else if (_randomImage == 2)
      {
        _spriteResults = Dependencies.ImageGenerator.GetImagesByCategoryAndInteger(_result, ImageAttributes.Category.Mans);
      }

      statement._images = _spriteResults;
    }
    
    private void Variation5Logic(Motor1Controller.Statement statement)
    {
      _result = int.Parse(_stringList[_randomAnswer - 1]);

      // Result 11-20 is shown as a picture for 10 plus a picture for the remainder, e.g. 14 gives
      // pictures 10 and 4; result 20 is forced to Ous.
      _randomImage = UnityEngine.Random.Range(0, 2);

      if (_randomImage == 1 && _result == 20)
      {
        _randomImage = 0;
      }

      if (_randomImage == 0)
      {
        statement._images = new Sprite[]
        {
          Dependencies.ImageGenerator.LoadAssetSync(
            Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(10, ImageAttributes.Category.Ous)._imageName),
          Dependencies.ImageGenerator.LoadAssetSync(
            Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(_result - 10, ImageAttributes.Category.Ous)._imageName)
        };
      }
      else if (_randomImage == 1)
      {
        statement._images = new Sprite[]
        {
          Dependencies.ImageGenerator.LoadAssetSync(
            Dependencies.ImageGenerator.GetPictureByIntegerAndCategory(10, ImageAttributes.Category.CollaretBoles)._imageName),
          Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator
            .GetPictureByIntegerAndCategory(_result - 10, ImageAttributes.Category.CollaretBoles)._imageName)
        };
      }
    }
    
    private void Variation6Logic(Motor1Controller.Statement statement)
    {
      _result = int.Parse(_stringList[_randomAnswer - 1]);

      _randomImage = UnityEngine.Random.Range(0, 2);

      // A multiple of ten switches from Ous to Mans.
      if (_randomImage == 0 && _result % 10 == 0)
      {
        _randomImage = 1;
      }

      ImageAttributes.Category category =
        (_randomImage == 1 ? ImageAttributes.Category.Mans : ImageAttributes.Category.Ous);

      int size = 0;
      int spec = 0;

      // Finds the tens band: for result 47, i = 2 matches 40 <= 47 < 50, giving size 5 and spec 7,
      // i.e. four tens pictures plus a 7. The loop covers results 20 to 119.
      for (int i = 0; i < 10; i++)
      {
        if (_result < 10 * (i + 3) && _result >= 10 * (i + 2))
        {
          size = i + 3;
          spec = _result - 10 * (i + 2);
        }
      }

      statement._images = new Sprite[size];

      // All slots but the last hold the picture for 10; the last holds the units picture, which
      // for a round number like 30 is the picture for 0.
      for (int i = 0; i < size - 1; i++)
      {
        statement._images[i] =
          Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator
            .GetPictureByIntegerAndCategory(10, category)._imageName);
        
      }
      statement._images[size - 1] =
        Dependencies.ImageGenerator.LoadAssetSync(Dependencies.ImageGenerator
          .GetPictureByIntegerAndCategory(spec, category)._imageName);
      
    }
    
    public override void ResetStatement()
    {
      Dependencies.MotorController.AllButtonsActivated();
      base.ResetStatement();
    }
  }
}
