using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor8
{
	/// <summary>
	/// Six distinct digits are used to build the biggest or smallest number and to look for closest
	/// adjacent pairs.
	/// </summary>
	public class A129DataVariation3 : A129DataVariation
	{
		/// <summary>
		/// The number goals of this variation
		/// </summary>
		private const int NUMBER_GOALS = 4;
		
		/// <summary>
		/// The number of draggables of this variation
		/// </summary>
		private const int NUMBER_DRAGGABLES = 6;

		/// <summary>
		/// Gets a value indicating whether this instance is biggest.
		/// </summary>
		/// <value><c>true</c> if this instance is biggest; otherwise, <c>false</c>.</value>
		public bool IsBiggest { get; private set; }

		/// <summary>
		/// Constructor of the <see cref="T:A129DataVariation3"/> class.
		/// </summary>
		/// <param name="statement">Statement.</param>
		public A129DataVariation3(int statement) : base(statement)
		{
			NumberGoals = NUMBER_GOALS;
			HasLabel = false;
			IsBiggest = statement / 2 % 2 == 0;
			
			Debug.Log("Make the biggest number:" + IsBiggest);
			SetDraggables();

			// The digits are sorted ascending, so reversing them gives descending order for the
			// biggest case.
			if(IsBiggest) Draggables.Reverse();
		}

		/// <summary>
		/// Sets the draggables.
		/// </summary>
		protected void SetDraggables()
		{
			List<int> availableNumbers = new List<int>(){ 0,1,2,3,4,5,6,7,8,9 };

			for (int i = 0; i < NUMBER_DRAGGABLES; i++)
			{
				int rand = Random.Range(0, availableNumbers.Count);
				Draggables.Add(availableNumbers[rand]);
				availableNumbers.RemoveAt(rand);
			}
			Draggables.Sort();
		}

		/// <summary>
		/// This returns each index i whose pair (Draggables[i], Draggables[i+1]) has the smallest
		/// gap.
		/// </summary>
		public List<int> PossibleTensPairs()
		{
			int minDist = Draggables[1] - Draggables[0];
			List<int> returnList = new List<int>(){ 0 };

			for (int i = 1; i < Draggables.Count - 1; i++)
			{
				int dist = Draggables[i + 1] - Draggables[i];
				if(minDist > dist)
				{
					minDist = dist;
					returnList = new List<int>(){ i };
				}
				else if(minDist == dist)
				{
					returnList.Add(i);
				}
			}

			bool containsLastIndex = returnList.Contains(Draggables.Count - 2);
			bool containsFirstIndex = returnList.Contains(0);
			// When only the first and last pairs tie, the tie is broken by comparing the gaps at
			// indices 1-2 and 3-4. These fixed indices assume six digits.
			if(containsLastIndex & containsFirstIndex && returnList.Count == 2)
			{
				if(Draggables[2] - Draggables[1] > Draggables[4] - Draggables[3])
				{
					returnList.RemoveAt(0);
				}
				else if(Draggables[2] - Draggables[1] < Draggables[4] - Draggables[3])
				{
					returnList.RemoveAt(returnList.Count - 1);
				}
			}
			else
			{
				// Edge pairs are dropped while other candidates remain.
				if(containsLastIndex && returnList.Count != 1)
				{
					returnList.RemoveAt(returnList.Count - 1);
				}
				if(containsFirstIndex && returnList.Count != 1)
				{
					returnList.RemoveAt(0);
				}
			}
			return returnList;
		}

		public List<int> possiblePairs(List<int> possiblePairsIndexes, bool lowNumber)
		{
			List<int> returnList = new List<int>();
			foreach(int i in possiblePairsIndexes)
			{
				// lowNumber picks the first member of each pair, otherwise the second.
				returnList.Add(Draggables[i + (lowNumber ? 0 : 1)]);
			}
			return returnList;
		}
	}
}
