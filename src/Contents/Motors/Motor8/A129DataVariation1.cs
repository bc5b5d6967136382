using UnityEngine;

namespace Contents.Motors.Motor8
{
	/// <summary>
	/// This holds the even and odd digits for the five-goal parity exercise.
	/// </summary>
	public class A129DataVariation1 : A129DataVariation 
	{
		/// <summary>
		/// Gets a value indicating whether this instance is pair.
		/// </summary>
		/// <value><c>true</c> if this instance is pair; otherwise, <c>false</c>.</value>
		public bool IsPair { get; private set; }

		/// <summary>
		/// The number goals of this variation
		/// </summary>
		private const int NUMBER_GOALS = 5;

		/// <summary>
		/// The number of pair draggables of this variation
		/// </summary>
		private readonly int PAIR_DRAGGABLES = 2;

		/// <summary>
		/// The number of odd draggables of this variation
		/// </summary>
		private readonly int ODD_DRAGGABLES = 3;

		/// <summary>
		/// Constructor of the <see cref="T:A129DataVariation1"/> class.
		/// </summary>
		/// <param name="statement">Statement.</param>
		public A129DataVariation1(int statement) : base(statement)
		{
			NumberGoals = NUMBER_GOALS;
			HasLabel = false;
			// This uses the second bit of the statement. For example, 0 or 1 gives pair and 2 or 3
			// gives odd.
			IsPair = statement / 2 % 2 == 0;

			SetDraggables(PAIR_DRAGGABLES, ODD_DRAGGABLES);
		}

		/// <summary>
		/// Random even number.
		/// </summary>
		/// <returns>The random <c>even</c> number.</returns>
		/// <param name="with0">If set to <c>true</c> may return zero.</param>
		private int RandomEven(bool with0)
		{
			// With with0 true this returns 0, 2, 4 or 6; otherwise it returns 2, 4 or 6. Values
			// may repeat.
			return Random.Range(with0 ? 0 : 1, 4) * 2;
		}

		/// <summary>
		/// Random odd number.
		/// </summary>
		/// <returns>The random <c>odd</c> number.</returns>
		private int RandomOdd()
		{
			// This returns 1, 3, 5 or 7. Values may repeat.
			return Random.Range(0, 4) * 2 + 1;

		}
		/// <summary>
		/// Sets the draggables.
		/// </summary>
		/// <param name="numberPair">Number pair.</param>
		/// <param name="numberOdd">Number odd.</param>
		private void SetDraggables(int numberPair, int numberOdd)
		{
			//Assigning even numbers to Draggables
			for (int i = 0; i < numberPair; i++)
			{
				//Zero is allowed only for the sum variation
				Draggables.Add(RandomEven(IsSum));
			}

			//Assigning odd numbers to Draggables
			for (int i = 0; i < numberOdd; i++)
			{
				Draggables.Add(RandomOdd());
			}

		}


	}
}
