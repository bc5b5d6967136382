/*
 * Division operation that stores the quotient of A by B as C. With decimals, the quotient is
 * rounded to numDecimals places. Without decimals, an integer quotient is taken, after first
 * subtracting a random amount from A when the asset asks for a remainder.
 */
using Utils;
using UnityEngine;
using Core.TranslationModule.Components;

namespace Contents.Motors.PAES
{
	public class Division : Operation
	{
		public override Types.OperationType OperationType => Types.OperationType.Division;

		protected override void GenerateOperation(int numDecimals = 0)
		{
			// Se calcula el residuo para que la division dé un resultado exacto
			if (numDecimals != 0) 
			{
				do
				{
					base.GenerateOperation(numDecimals);
				} while (numDecimals <= 0 && !Mathf.Floor(Values[Types.Answer.A] / Values[Types.Answer.B]).ApproximatelyThreshold(Values[Types.Answer.A] / Values[Types.Answer.B], 0.001f));

				// en cualquier caso el resultado se redondea al número de decimales correspondeinte
				var resultReal = (Values[Types.Answer.A] / Values[Types.Answer.B]).RoundToDecimalPoints(numDecimals);
				Values.Add(Types.Answer.C, resultReal);
			}
			else
			{
				base.GenerateOperation(numDecimals);

				// Example with _addRandom: A = 20 and B = 4 give a residue of 4 plus 0 to 2 (Range
				// excludes 3), say 5. Then C = (20 − 5) / 4 = 3 by truncating integer division.
				// Without _addRandom, C = 20 / 4 = 5.
				var residue = (int)Values[Types.Answer.B] + UnityEngine.Random.Range(0, (int)Values[Types.Answer.B] - 1);
				var resultExact = ((int)Values[Types.Answer.A] - (_addRandom ? residue : 0)) / (int)Values[Types.Answer.B];
				Values.Add(Types.Answer.C, resultExact);
			}
		}

		public override void HelpAction()
		{
			var step = StatementBuilder.CurrentStep;

			if (step == 1)
			{
				StatementBuilder.EnablesAndUseSticker();
			}
		}
	}
}
