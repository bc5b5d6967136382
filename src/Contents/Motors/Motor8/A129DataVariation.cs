using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor8
{
	/// <summary>
	/// A129DataVariation is the base class for calculate the valid results depending on the variation.
	/// </summary>
	public class A129DataVariation : MonoBehaviour 
	{
		/// <summary>
		/// Gets a value indicating whether this instance is sum or not.
		/// </summary>
		/// <value><c>true</c> if this instance is sum; otherwise, <c>false</c>.</value>
		public bool IsSum { get; protected set; }

		/// <summary>
		/// Gets the number goals.
		/// </summary>
		/// <value>The number goals.</value>
		public int NumberGoals { get; protected set; }

		/// <summary>
		/// Gets the draggables.
		/// </summary>
		/// <value>The draggables.</value>
		public List<int> Draggables { get; protected set; }

		/// <summary>
		/// Gets a value indicating whether this instance has label.
		/// </summary>
		/// <value><c>true</c> if this instance has label; otherwise, <c>false</c>.</value>
		public bool HasLabel { get; protected set; }

		/// <summary>
		/// Gets the answer.
		/// </summary>
		/// <value>The answer.</value>
		public int Answer { get; protected set; }

		/// <summary>
		/// Gets the comparation.
		/// </summary>
		/// <value>The comparation.</value>
		public string Comparation { get; protected set; }

		/// <summary>
		/// Constructor of the <see cref="T:A129DataVariation"/> class.
		/// </summary>
		/// <param name="_statement">Statement.</param>
		public A129DataVariation(int _statement) 
		{
			// An even statement means a sum and an odd statement means a difference.
			Draggables = new List<int>();
			IsSum = _statement % 2 == 0;
		}
	}
}
