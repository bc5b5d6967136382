/*
 * Builds sum questions for variations "36" to "39". Four sums with distinct results become the
 * options, one random option is correct, and a rod figure of its operands is placed in the grid
 * layout. "36" and "37" use three operands with results 3-10, and "38" uses two operands with
 * results 10-19. "39" uses the same range but keeps only operations whose isPortant flag is true.
 */
using System.Linq;
using UnityEngine;

namespace Contents.Motors.Motor1
{
  public class A58VariationBlock : VariationBlockM1
  {
    protected override Motor1Controller.Statement GenerateVariation(string variationId)
    {
      Motor1Controller.Statement statement = new Motor1Controller.Statement();
      // Any other id skips generation and returns the new Statement unchanged.
      if(variationId == "36" || variationId == "37" || variationId == "38" || variationId == "39")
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
        // Range(min, max) excludes max; suma 1 selects the three-operand parameters and text
        // format, and isPortant selects which generated operations are accepted.
        switch (variationId)
        {
          case ("36"):
          case ("37"):
            minNum = 3;
            maxNum = 11;
            suma = 1;
            break;
          case "39":
            minNum = 10;
            maxNum = 20;
            suma = 0;
            isPortant = true;
            break;
          case ("38"):
          default:
            minNum = 10;
            maxNum = 20;
            suma = 0;
            break;
          
        }

        int iter = 0;
        while (numerosResultats.Count < 4)
        {
          int iter2 = 0;
          // Draws a total not yet used; only break exits, because the list holds at most four
          // entries, so each range must offer four distinct totals.
          while (numerosSumes.Count < 20)
          {
            total = UnityEngine.Random.Range(minNum, maxNum);
            if(!numerosSumes.Contains(total))
            {
              break;
            }
            iter2++;
          }

          // e.g. total 8 with suma 1 gives "8-3"; with suma 0, total 15 gives "15-2".
          Dependencies.OperationGenerator._parameters = string.Format("{0}-" + (suma == 0 ? 2 : 3).ToString(), total);
            
            
          // The slot index equals the accepted count. When isPortant does not match, nothing is
          // added and the next Generate overwrites the same slot, so "39" may take several passes.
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
          // Three-operand text concatenates operand, operator, operand, operator, operand with no
          // spaces.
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

        // selected 1 to 4 picks the correct option; the three others are flagged as discards, and
        // the correct option's text is kept for parsing.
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
            
        total = numerosSumes[selected - 1];

        // int.Parse on each '+'-separated piece expects the option text to be integers joined by
        // '+'.
        var sum = mathOperation.Split('+');
        int[] ints = new int[sum.Length];
        for (int i = 0; i < sum.Length; i++)
        {
          ints[i] = int.Parse(sum[i]);
        }

        // Zero operands are filtered out before Create.
        ints = ints.Where(val => val != 0).ToArray();
        var regletas = Dependencies.RegletGenerator.Create(ints, true);
            
        regletas.transform.SetParent(Dependencies.Resources.GridLayout);
        // Smaller sums are drawn larger: total 3 gives 1/0.3 + 0.8 ≈ 4.13, and total 19 gives
        // about 1.33.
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
