/*
 * Multiplication operation storing A × B as C, rounded to numDecimals when decimals are used. In
 * whole-number mode it can add a random remainder, which is also kept as R. Help step 1 enables
 * the sticker, and step 2 opens the rectangular multiplication widget for A and B.
 */
using Utils;
using UnityEngine;
using Core.TranslationModule.Components;

namespace Contents.Motors.PAES
{
	public class Multiplication : Operation
	{
		public override Types.OperationType OperationType => Types.OperationType.Multiplication;

		protected override void GenerateOperation(int numDecimals = 0)
		{
			base.GenerateOperation(numDecimals);

			if (numDecimals > 0)
			{
				var result = (Values[Types.Answer.A] * Values[Types.Answer.B]).RoundToDecimalPoints(numDecimals);
				Values.Add(Types.Answer.C, result);
			}
			else
			{
				// Range excludes its upper bound, so the remainder is below A. For example, A = 7,
				// B = 3 and remainder 4 give C = 25 and R = 4. R is added only in this branch.
				var remainder = _addRandom ? Random.Range(0, (int)Values[Types.Answer.A]) : 0;
				Values.Add(Types.Answer.C, (int)Values[Types.Answer.A] * (int)Values[Types.Answer.B] + remainder);
				Values.Add(Types.Answer.R, remainder);
			}
		}
		
		public override void HelpAction()
		{
			switch (StatementBuilder.CurrentStep)
			{
				case 1:
					StatementBuilder.EnablesAndUseSticker();
					break;
				case 2:
					StatementBuilder.Dependencies.OpenRectangularMultiplicationWidget(Values[Types.Answer.A], Values[Types.Answer.B]);
					break;
			}

		}
	}
}
