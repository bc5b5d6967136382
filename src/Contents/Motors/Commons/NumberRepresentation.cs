/*
 * Serializable pairing of an integer with its sprite variants, which NumberAsHands indexes by
 * color, plus the representation kinds that NumberAsSprites dispatches on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Commons
{
	[System.Serializable]
	public class NumberRepresentation
	{
		[SerializeField] private int _numberValue;
		[SerializeField] private List<Sprite> _numberAsSprite;

		public int NumberValue { get => _numberValue; }
		public List<Sprite> NumberAsSprite { get => _numberAsSprite; }

		public enum RepresentationType
		{
			Hands,
			Dices,
			Eggs,
			Money,
			Balls,
			Text
		}

	}
}
