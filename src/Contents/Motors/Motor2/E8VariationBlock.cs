/*
 * Builds one statement per variation code for the Motor2 flow. Codes "326" and "327" draw a random
 * row from the music or sports statistic group. Codes "328" and "329" show a generated string in
 * the shared variation text and draw one of its values. Each case fills the statement text
 * placeholder with the chosen label and stores the matching number as the single integer result.
 * ResetStatement undoes the text auto-sizing that the string cases switch on, then runs the base
 * reset.
 */
namespace Contents.Motors.Motor2
{
	public class E8VariationBlock : M2VariationBlock
	{
		private const string STATEMENT_ID_EXPLANATION = "C229";
		private const string STATEMENT_ID_REGULAR = "C230";
		
		protected override Motor2Controller.Statement GenerateVariation(string variation)
		{
			Motor2Controller.Statement statement = new Motor2Controller.Statement();
			Contents.Motors.Commons.StatisticTypes.Group group;
			Contents.Motors.Commons.StatisticTypes.StatementsOnAString stringStatement;
			int i;

			switch(variation)
			{
				case "326":
					group = Dependencies.StatisticGenerator.GenerateGroup(Contents.Motors.Commons.StatisticTypes.TableVariations.Music);
					// Random.Range with ints excludes its upper bound, so i is a valid index of
					// FirstFieldValues. SecondFieldValues is read at the same i, so both arrays
					// must be parallel and non-empty.
					i = UnityEngine.Random.Range(0, group.FirstFieldValues.Length);
					Dependencies.MotorController.SetStatementText(STATEMENT_ID_EXPLANATION, new string[] { "#" + group.FirstFieldValues[i] + "#" });
					statement.SetResults(new SingleIntResult(group.SecondFieldValues[i]));
					break;
				case "327":
					group = Dependencies.StatisticGenerator.GenerateGroup(Contents.Motors.Commons.StatisticTypes.TableVariations.Sports);
					i = UnityEngine.Random.Range(0, group.FirstFieldValues.Length);
					Dependencies.MotorController.SetStatementText(STATEMENT_ID_REGULAR, new string[] { "#" + group.FirstFieldValues[i] + "#" });
					statement.SetResults(new SingleIntResult(group.SecondFieldValues[i]));
					break;
				case "328":
					stringStatement = Dependencies.StatisticGenerator.GetStringStatement(0);
					// The generated string is put in VariationText with auto-sizing, and the mesh
					// is forced to update at once, before a value is drawn from it.
					Dependencies.Resources.VariationText.text = stringStatement.StringGeneratedForStatement;
					Dependencies.Resources.VariationText.enableAutoSizing = true;
					Dependencies.Resources.VariationText.ForceMeshUpdate();
					i = UnityEngine.Random.Range(0, stringStatement.ValuesToReplace.Length);
					Dependencies.MotorController.SetStatementText(STATEMENT_ID_REGULAR, new string[] { "#" + stringStatement.ValuesToReplaceNotTranslated[i] + "#" });
					// The shown value may carry colour markup, so the markup is stripped before
					// the value is used as the StatementFrequency key. The text placeholder takes
					// the untranslated value at the same index instead.
					statement.SetResults(new SingleIntResult(stringStatement.StatementFrequency[Utils.UtilFunctions.RemoveColorText(stringStatement.ValuesToReplace[i])]));
					break;
				case "329":
					stringStatement = Dependencies.StatisticGenerator.GetStringStatement(1);
					Dependencies.Resources.VariationText.text = stringStatement.StringGeneratedForStatement;
					Dependencies.Resources.VariationText.enableAutoSizing = true;
					Dependencies.Resources.VariationText.ForceMeshUpdate();
					// This case draws from PossibleResults rather than ValuesToReplace. Colour
					// markup is stripped both for the placeholder and for the frequency lookup.
					i = UnityEngine.Random.Range(0, stringStatement.PossibleResults.Length);
					Dependencies.MotorController.SetStatementText(STATEMENT_ID_REGULAR, new string[] { "#N" + Utils.UtilFunctions.RemoveColorText(stringStatement.PossibleResults[i]) + "#" });
					statement.SetResults(new SingleIntResult(stringStatement.StatementFrequency[Utils.UtilFunctions.RemoveColorText(stringStatement.PossibleResults[i])]));
					break;
			}

			// Codes outside 326 to 329 match no case and return a statement with no results set.
			return statement;
		}

		public override void ResetStatement()
		{
			// Auto-sizing is switched off before the base reset because cases 328 and 329 turn it
			// on for VariationText.
			Dependencies.Resources.VariationText.enableAutoSizing = false;
			base.ResetStatement();
		}
	}
}
