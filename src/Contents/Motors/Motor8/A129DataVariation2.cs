using UnityEngine;

namespace Contents.Motors.Motor8
{
	/// <summary>
	/// This builds a two-digit sum or difference and splits both operands into digits.
	/// </summary>
	public class A129DataVariation2 : A129DataVariation 
	{
		/// <summary>
		/// The number goals of this variation
		/// </summary>
		private const int NUMBER_GOALS = 4;

		/// <summary>
		/// The range of the possible results
		/// </summary>
		private readonly int[] ANSWER_RAND_BOUNDARIES = new int[]{ 20, 100 };

		/// <summary>
		/// Constructor of the <see cref="T:A129DataVariation2"/> class.
		/// </summary>
		/// <param name="statement">Statement.</param>
		public A129DataVariation2(int statement) : base(statement)
		{
			NumberGoals = NUMBER_GOALS;
			HasLabel = true;
			Comparation = "=";

			SetDraggables();
		}

		/// <summary>
		/// Sets the draggables.
		/// </summary>
		protected void SetDraggables()
		{
			int addend1;
			int addend2;

			if (IsSum)
			{
				// The answer ranges from 20 to 99. addend1 ranges from 0 to Answer-2, so addend2
				// is at least 2.
				Answer = Random.Range(ANSWER_RAND_BOUNDARIES[0], ANSWER_RAND_BOUNDARIES[1]);
				addend1 = Random.Range(0, Answer - 1);
				addend2 = Answer - addend1;
			}
			else
			{
				addend2 = Random.Range(ANSWER_RAND_BOUNDARIES[0], ANSWER_RAND_BOUNDARIES[1]);
				// addend1 is at least 10 and below addend2, so the difference is at least 1. For
				// example, 57 - 23 = 34 gives the draggables 5, 7, 2, 3.
				addend1 = Random.Range(10, addend2);
				Answer = addend2 - addend1;
			}

			// Tens then units, larger operand first. Each value stays below 100, so both parts are
			// single digits.
			Draggables.Add(addend2 / 10);
			Draggables.Add(addend2 % 10);
			Draggables.Add(addend1 / 10);
			Draggables.Add(addend1 % 10);

		}

	}
}
