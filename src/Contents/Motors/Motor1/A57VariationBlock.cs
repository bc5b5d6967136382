/*
 * Builds sum questions for variations "33" to "35". Four two-operand sums with distinct results
 * are generated, shown as option texts, and one is picked as correct. A rod figure for the correct
 * sum's operands is then created in the grid layout. Other ids return the new statement untouched.
 * The sum range depends on the variation, and only sums whose isPortant flag is false are kept.
 */
using System.Linq;
using UnityEngine;

namespace Contents.Motors.Motor1
{
  public class A57VariationBlock : VariationBlockM1
  {
    protected override Motor1Controller.Statement GenerateVariation(string variationId)
    {
      Motor1Controller.Statement statement = new Motor1Controller.Statement();
      if(variationId == "33" || variationId == "34" || variationId == "35")
      {
        Dependencies.OperationGenerator._parameterType = OperationGenerator.ParameterType.ResultatSuma;

        OperationGenerator.OperationsValors[] valors = new OperationGenerator.OperationsValors[4];
        var numerosResultats = new System.Collections.Generic.List<int>();
        var numerosSumes = new System.Collections.Generic.List<int>();
        Dependencies.MotorController.SetTextSize(60,100);
        
        int total = 0;
        int minNum;
        int maxNum ;
        int suma;
        bool isPortant = false;
        // Range(min, max) excludes max, so totals are 1-5 for "33" (and the default), 5-9 for "34"
        // and 10-19 for "35".
        switch (variationId)
        {
          case ("33"):
          default:
            minNum = 1;
            maxNum = 6;
            suma = 0;
            break;
          case ("34"):
            minNum = 5;
            maxNum = 10;
            suma = 0;
            break;
          case ("35"):
            minNum = 10;
            maxNum = 20;
            suma = 0;
            break;
        }

        int iter = 0;
        while (numerosResultats.Count < 4)
        {
          int iter2 = 0;
          // Picks a total not yet used; since numerosSumes never exceeds four, the loop only ends
          // through break, so each range needs at least four values.
          while (numerosSumes.Count < 20)
          {
            total = UnityEngine.Random.Range(minNum, maxNum);
            if(!numerosSumes.Contains(total))
            {
              break;
            }
            iter2++;
          }

          // e.g. total 7 gives "7-2"; the trailing 2 or 3 matches the two- or three-operand text
          // formats below.
          Dependencies.OperationGenerator._parameters = string.Format("{0}-" + (suma == 0 ? 2 : 3).ToString(), total);
            
            
          // Both lists grow together, so the two index expressions name the same slot. A generated
          // operation whose isPortant differs from the wanted flag is not counted, and its slot is
          // overwritten on the next pass.
          valors[numerosSumes.Count] =
            (OperationGenerator.OperationsValors) Dependencies.OperationGenerator.Generate();
          
          if(valors[numerosResultats.Count].isPortant == isPortant)
          {
            numerosResultats.Add(1);
            numerosSumes.Add(total);
          }
            
          iter++;
        }

        if (suma == 0)
        {
          statement._OP1Text = string.Format("{0}{1}{2}", valors[0].operands[0], valors[0].operation,
            valors[0].operands[1]);
          statement._OP2Text = string.Format("{0}{1}{2}", valors[1].operands[0], valors[1].operation,
            valors[1].operands[1]);
          statement._OP3Text = string.Format("{0}{1}{2}", valors[2].operands[0], valors[2].operation,
            valors[2].operands[1]);
          statement._OP4Text = string.Format("{0}{1}{2}", valors[3].operands[0], valors[3].operation,
            valors[3].operands[1]);
        }
        else
        {
         statement._OP1Text = string.Format("{0}{1}{2}{3}{4}", valors[0].operands[0], valors[0].operation,
            valors[0].operands[1], valors[0].operation, valors[0].operands[2]);
        statement._OP2Text = string.Format("{0}{1}{2}{3}{4}", valors[1].operands[0], valors[1].operation,
            valors[1].operands[1], valors[0].operation, valors[1].operands[2]);
        statement._OP3Text = string.Format("{0}{1}{2}{3}{4}", valors[2].operands[0], valors[2].operation,
            valors[2].operands[1], valors[0].operation, valors[2].operands[2]);
        statement._OP4Text = string.Format("{0}{1}{2}{3}{4}", valors[3].operands[0], valors[3].operation,
            valors[3].operands[1], valors[0].operation, valors[3].operands[2]);
        }
            
        Dependencies.MotorController.SetStatementText("S821");

        // Range(1, 5) yields 1 to 4; the three other options are all flagged as discards.
        int selected = UnityEngine.Random.Range(1, 5);
        string mathOperation = string.Empty;
            
        switch (selected)
        {
          case 1:
            mathOperation = statement._OP1Text;
            statement._OP1Correcta = true;
            statement._OP2EsDescarta = true;
            statement._OP3EsDescarta = true;
            statement._OP4EsDescarta = true;
            break;
          case 2:
            mathOperation = statement._OP2Text;
            statement._OP2Correcta = true;
            statement._OP1EsDescarta = true;
            statement._OP3EsDescarta = true;
            statement._OP4EsDescarta = true;
            break;
          case 3:
            mathOperation = statement._OP3Text;
            statement._OP3Correcta = true;
            statement._OP2EsDescarta = true;
            statement._OP4EsDescarta = true;
            statement._OP1EsDescarta = true;
            break;
          case 4:
            mathOperation = statement._OP4Text;
            statement._OP4Correcta = true;
            statement._OP2EsDescarta = true;
            statement._OP3EsDescarta = true;
            statement._OP1EsDescarta = true;
            break;
        }
            
        // total becomes the correct option's sum, used below for the rod scale.
        total = numerosSumes[selected - 1];

        // Parsing relies on the option text being integers joined by '+'; zero operands are
        // dropped before creating rods.
        var sum = mathOperation.Split('+');
        int[] ints = new int[sum.Length];
        for (int i = 0; i < sum.Length; i++)
        {
          ints[i] = int.Parse(sum[i]);
        }

        ints = ints.Where(val => val != 0).ToArray();
        var regletas = Dependencies.RegletGenerator.Create(ints, true);
            
        regletas.transform.SetParent(Dependencies.Resources.GridLayout);
        // Scale shrinks as the sum grows: total 5 gives 1/0.5 + 0.8 = 2.8, and total 10 gives 1.8.
        regletas.transform.localScale = Vector3.one * (1f/(0.1f * total) + 0.8f);
            
        Dependencies.Resources.CenterImage.gameObject.SetActive(true);
      }
      return statement;
    }

    public override void ResetStatement()
    {
      Dependencies.MotorController.AllButtonsActivated();
    }
  }
}
