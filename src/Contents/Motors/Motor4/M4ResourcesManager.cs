/*
 * Holds the prefabs and sprites that Motor4 content builds its exercises from, all assigned in the
 * inspector and exposed through read-only properties. Nested serializable structs group the
 * triangle sprites, the polygon sprites and the pairs of related images so they appear as grouped
 * fields in the inspector. Nothing in this class changes the references at run time.
 */
using UnityEngine;

namespace Contents.Motors.Motor4
{
	public class M4ResourcesManager : MonoBehaviour
	{
		[SerializeField] private GameObject _anglePrefab;
		[SerializeField] private GameObject _clockPrefab;
		[SerializeField] private GameObject _fractionPrefab;

		[SerializeField] private GameObject _slicedCircle;
		[SerializeField] private GameObject _slicedTriangle;
		[SerializeField] private GameObject _slicedPolygon;
		[SerializeField] private GameObject _slicedRectangle;
		[SerializeField] private GameObject _slicedSquare;
		[SerializeField] private GameObject _slicedPentagon;

		[SerializeField] private TriangleSpritesStruct _triangleSprites;
		[SerializeField] private PolygonSpritesStruct _polygonSprites;

		[SerializeField] private Sprite[] _distinguishableSprites;
		[SerializeField] private ImagePair[] _relatedImagePairs;

		[SerializeField] private Sprite _stainSprite;

		[SerializeField] private GameObject _numberAsSprite;

		[SerializeField] private GameObject[] _randomSpritesShape;

		[SerializeField] private GameObject[] _randomSpritesPalette;

		[SerializeField] private GameObject[] _tetrisShapes;

		public GameObject AnglePrefab => _anglePrefab;
		public GameObject ClockPrefab => _clockPrefab;
		public GameObject FractionPrefab => _fractionPrefab;

		public GameObject SlicedCircle => _slicedCircle;
		public GameObject SlicedTriangle => _slicedTriangle;
		public GameObject SlicedPolygon => _slicedPolygon;
		public GameObject SlicedRectangle => _slicedRectangle;
		public GameObject SlicedSquare => _slicedSquare;
		public GameObject SlicedPentagon => _slicedPentagon;

		public TriangleSpritesStruct TriangleSprites => _triangleSprites;
		public PolygonSpritesStruct PolygonSprites => _polygonSprites;

		public Sprite[] DistinguishableSprites => _distinguishableSprites;
		public ImagePair[] RelatedImagePairs => _relatedImagePairs;
		public Sprite StainSprite => _stainSprite;
		public GameObject NumberAsSprite => _numberAsSprite;
		public GameObject[] RandomSpritesShape => _randomSpritesShape;
		public GameObject[] RandomSpritesPalette => _randomSpritesPalette;
		public GameObject[] TetrisShapes => _tetrisShapes;

		[System.Serializable]
		public struct TriangleSpritesStruct
		{
			public Sprite _equilateral;
			public Sprite _isosceles;
			public Sprite _scalene;
		}

		[System.Serializable]
		public struct PolygonSpritesStruct
		{
			public Sprite _rectangle;
			public Sprite _rhomboid;
			public Sprite _square;
		}

		/// <summary>
		/// Ordered pair of sprites; FirstSprite and SecondSprite keep their slots, and equality
		/// depends on that order.
		/// </summary>
		[System.Serializable]
		public struct ImagePair
		{
			[SerializeField] private Sprite _firstSprite;
			[SerializeField] private Sprite _secondSprite;

			public Sprite FirstSprite => _firstSprite;
			public Sprite SecondSprite => _secondSprite;


			/// <summary>
			/// Two pairs are equal only when both sprites match in the same slot, so (A, B) and (B,
			/// A) differ. obj is unboxed directly, so an argument that is not an ImagePair throws
			/// instead of returning false.
			/// </summary>
			public override bool Equals(object obj)
			{
				ImagePair converted = (ImagePair)obj;
				return (converted._firstSprite == _firstSprite && converted._secondSprite == _secondSprite);
			}
		}
	}
}
