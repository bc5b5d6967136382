using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor8
{
	/// <summary>
	/// This uses four distinct digits and sets a &gt; or &lt; target built from their tens values.
	/// </summary>
	public class A129DataVariation4 : A129DataVariation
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
		/// Gets a value indicating whether this instance is biggest.
		/// </summary>
		/// <value><c>true</c> if this instance is biggest; otherwise, <c>false</c>.</value>
		public bool IsBigger { get; private set; }

		/// <summary>
		/// Constructor of the <see cref="T:A129DataVariation4"/> class.
		/// </summary>
		/// <param name="statement">Statement.</param>
		public A129DataVariation4(int statement) : base(statement)
		{
			NumberGoals = NUMBER_GOALS;
			HasLabel = true;
			IsBigger = statement / 2 % 2 == 0;
			Comparation = IsBigger ? ">" : "<";
			SetDraggables();

			Draggables.Sort();

			if (IsBigger)
			{
				Draggables.Reverse();

				if (IsSum)
				{
					// The two largest digits are used as tens. For example, 9 and 7 give 90 + 70 =
					// 160.
					Answer = Draggables[0] * 10 + Draggables[1] * 10;
				}
				else//special arrow case
				{
					// The largest tens value minus the smallest. For example, 9 and 2 give 90 - 20
					// = 70.
					Answer = Draggables[0] * 10 - Draggables[Draggables.Count - 1] * 10;
				}
			}
			else
			{
				if (IsSum)
				{
					Answer = Draggables[0] * 10 + Draggables[1] * 10 + 20;
				}
				else //special arrow case -> ans = 20
				{
					Answer = 20;
				}
			}
		}

		/// <summary>
		/// Sets the draggables.
		/// </summary>
		protected void SetDraggables()
		{
			List<int> availableNumbers = new List<int>(){ 0,1,2,3,4,5,6,7,8,9 };

			//Avoid 0 for special cases -> (00, .0, 0., #00, 0#0)
			if (!IsSum && !IsBigger)
			{
				availableNumbers.Remove(0);
			}

			for (int i = 0; i < NUMBER_DRAGGABLES; i++)
			{
				int rand = Random.Range(0, availableNumbers.Count);
				Draggables.Add(availableNumbers[rand]);
				availableNumbers.RemoveAt(rand);
			}
		}

	}
}
