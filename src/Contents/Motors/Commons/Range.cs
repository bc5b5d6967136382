/*
 * Serializable, immutable pair of integer bounds; NumberAsEggs reads only MaxRange, to choose each
 * tray's egg capacity.
 */
using UnityEngine;

namespace Contents.Motors.Commons
{
	[System.Serializable]
	public class Range
	{
		[SerializeField] private int _minRange;
		[SerializeField] private int _maxRange;

		public int MinRange => _minRange;
		public int MaxRange => _maxRange;

		public Range(int minRange, int maxRange)
		{
			_minRange = minRange;
			_maxRange = maxRange;
		}
	}
}
