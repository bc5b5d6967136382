/*
 * Builds one four-option counting question. Four distinct numbers fill the option texts, and one
 * option is picked at random as correct. The statement's image array then holds that many copies
 * of a single fruit sprite for the player to count. Variation "1" draws from 1-10 with larger grid
 * cells, and every other id draws from 1-20 with smaller cells. ResetStatement re-enables all
 * buttons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core.TranslationModule.Components;

namespace Contents.Motors.Motor1
{
  public class A48VariationBlock : VariationBlockM1
  {
    protected override Motor1Controller.Statement GenerateVariation(string variationId)
    {
      Motor1Controller.Statement statement = new Motor1Controller.Statement();
      switch (variationId)
      {
        case ("1"):
        case ("2"):
        default:
          var textsAux = new List<string>();
          Dependencies.MotorController.SetTextSize(100,100);
          Dependencies.NumberGenerator._parameterType = NumberGenerator.ParameterType.NumberRange;
          
          if(variationId == "1")
          {
            Dependencies.NumberGenerator._parameters = "1-10";
            Dependencies.Resources.GridLayoutGroup.cellSize = new Vector2(100f + 50f, 150f);
          }
          else
          {
            Dependencies.NumberGenerator._parameters = "1-20";
            Dependencies.Resources.GridLayoutGroup.cellSize = new Vector2(100f + 30f, 130f);
          }
          
          // Each later option re-rolls until its text differs from every earlier one, so the
          // generator's range must hold at least four distinct values or a loop never ends.
          statement._OP1Text = ((int)Dependencies.NumberGenerator.Generate()).ToString();
          textsAux.Add(statement._OP1Text);

          do
            statement._OP2Text = ((int)Dependencies.NumberGenerator.Generate()).ToString();
          while (textsAux.Contains(statement._OP2Text));
          textsAux.Add(statement._OP2Text);
          do
            statement._OP3Text = ((int)Dependencies.NumberGenerator.Generate()).ToString();
          while (textsAux.Contains(statement._OP3Text));
          textsAux.Add(statement._OP3Text);
          do
            statement._OP4Text = ((int)Dependencies.NumberGenerator.Generate()).ToString();
          while (textsAux.Contains(statement._OP4Text));
          textsAux.Add(statement._OP4Text);

          // Random.Range with ints excludes the upper bound, so selected is 1 to 4 and maps
          // straight to OP1 to OP4; besides the correct option, two other options get a discard
          // flag.
          int selected = UnityEngine.Random.Range(1, 5);

          switch (selected)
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

          // selected - 1 indexes textsAux in option order; e.g. selected 3 with OP3 text "7" gives
          // 7 images.
          var resultado = int.Parse(textsAux[selected - 1]);

          statement._images = new Sprite[resultado];
          // Only element 0 of the returned sprites is used, repeated into every slot.
          var spritesObtenets = Dependencies.ImageGenerator.GetImagesByCategory(ImageAttributes.Category.Aliments_Fruites, 1);

          for (int i = 0; i < resultado; i++)
            statement._images[i] = spritesObtenets[0];

          Dependencies.MotorController.SetStatementText("S815");
          
          break;
      }
      return statement;
    }
    
    
    public override void ResetStatement()
    {
      Dependencies.MotorController.AllButtonsActivated();
    }
  }
}
