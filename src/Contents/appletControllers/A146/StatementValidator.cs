/*
 * Grades an estimate into one of four levels and keeps the latest grade in EstimationCorrection.
 * One overload compares a number with the correct value using bands scaled by the line range.
 * Another grades a precision value against three thresholds, and SetBadEstimation forces the
 * lowest grade.
 */
using UnityEngine;

namespace Contents.AppletControllers.A146
{
	public class StatementValidator
	{
		const float BASE_WIDTH_RELATION = 10f;
		const float EPSILON_MARGIN = 0.00001f;

		public enum EstimationType
		{
			BAD,
			ACCEPTABLE,
			GOOD,
			GREAT
		}

		public EstimationType EstimationCorrection
		{
			get;
			private set;
		}

		private float _greatEstimationRelation;
		private float _goodEstimationRelation;
		private float _acceptableEstimationRelation;

		public void SetEstimationParameters(float great, float good, float acceptable = 0f)
		{
			_greatEstimationRelation = great;
			_goodEstimationRelation = good;
			_acceptableEstimationRelation = acceptable;
		}

		public void CorrectEstimation(float playerNumber, float correctNumber, Vector2Int range, float numericLineWidthRelation)
		{
			// The bands are open intervals around the correct number. Example: range 0 to 100,
			// width relation 1, great 0.025 and good 0.05 give a scaled value of 1000, a good band
			// of ±50 and a great band of ±25, so 30 for 10 is GREAT and 60 is BAD. This overload
			// never yields ACCEPTABLE.
			var scaledRangeRelation = ((range.y - range.x) * numericLineWidthRelation) * BASE_WIDTH_RELATION;
			var acceptableRange = _goodEstimationRelation * scaledRangeRelation;

			if (playerNumber > correctNumber - acceptableRange && playerNumber < correctNumber + acceptableRange)
			{
				var greatRange = _greatEstimationRelation * scaledRangeRelation;

				if (playerNumber > correctNumber - greatRange && playerNumber < correctNumber + greatRange)
				{
					EstimationCorrection = EstimationType.GREAT;
				}
				else
				{
					EstimationCorrection = EstimationType.GOOD;
				}
			}
			else
			{
				EstimationCorrection = EstimationType.BAD;
			}
		}

		public void CorrectEstimation(float precision)
		{
			// Lets a precision equal to a threshold, such as a rounded 0.025, fall in that band.
			// With acceptable left at 0 and a non-negative great threshold, ACCEPTABLE cannot be
			// reached.
			precision -= EPSILON_MARGIN;

			if (precision <= _greatEstimationRelation)
			{
				EstimationCorrection = EstimationType.GREAT;
			}
			else if (precision <= _goodEstimationRelation)
			{
				EstimationCorrection = EstimationType.GOOD;
			}
			else if (precision <= _acceptableEstimationRelation)
			{
				EstimationCorrection = EstimationType.ACCEPTABLE;
			}
			else
			{
				EstimationCorrection = EstimationType.BAD;
			}
		}

		public void SetBadEstimation()
		{
			EstimationCorrection = EstimationType.BAD;
		}
	}
}
