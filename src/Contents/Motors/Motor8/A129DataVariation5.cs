using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor8
{
	/// <summary>
	/// This uses four distinct digits 1 to 9 that form two two-digit numbers compared against
	/// HighNumber.
	/// </summary>
	public class A129DataVariation5 : A129DataVariation
	{
		/// <summary>
		/// The number goals of this variation
		/// </summary>
		private const int NUMBER_GOALS = 4;
		
		/// <summary>
		/// The number of draggables of this variation
		/// </summary>
		private const int NUMBER_DRAGGABLES = 4;

		/// <summary>
		/// Gets the low number.
		/// </summary>
		/// <value>The low number.</value>
		public int LowNumber { get; private set;  }

		/// <summary>
		/// Gets the high number.
		/// </summary>
		/// <value>The high number.</value>
		public int HighNumber { get; private set; }

		/// <summary>
		/// Constructor of the <see cref="T:A129DataVariation5"/> class.
		/// </summary>
		/// <param name="statement">Statement.</param>
		public A129DataVariation5(int statement) : base(statement)
		{
			NumberGoals = NUMBER_GOALS;
			HasLabel = true;
			Comparation = "<";
			SetDraggables();

			int result;
			int num1 = Draggables[0] * 10 + Draggables[1];
			int num2 = Draggables[2] * 10 + Draggables[3];

			if (IsSum)
			{
				result = num1 + num2;
			}
			else
			{
				// The difference is never negative.
				result = Mathf.Max(num1, num2) - Mathf.Min(num1, num2);
			}

			// LowNumber rounds the result down to tens and HighNumber adds 10. For example, 34 +
			// 57 = 91 gives 90 and 101.
			LowNumber = (result / 10) * 10;
			HighNumber = result + 10;

			Answer = HighNumber;
		}

		/// <summary>
		/// Sets the draggables.
		/// </summary>
		protected void SetDraggables()
		{
			List<int> availableNumbers = new List<int>(){ 1,2,3,4,5,6,7,8,9 };

			for (int i = 0; i < NUMBER_DRAGGABLES; i++)
			{
				int rand = Random.Range(0, availableNumbers.Count);
				Draggables.Add(availableNumbers[rand]);
				availableNumbers.RemoveAt(rand);
			}
		}
		

	}
}
