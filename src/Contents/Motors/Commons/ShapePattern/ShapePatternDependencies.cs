/*
 * Groups the scene references that ShapePattern drives. They are serialized so they can be set in
 * the Inspector, and exposed read-only: the pattern root, the movable first-row container, the
 * first row with its layout, the middle slot, the second row and the decoration.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.ShapePattern
{
	[Serializable]
	public class ShapePatternDependencies
	{
		#region SERIALIZED FIELDS

		[SerializeField] private GameObject _shapePattern;
		/// <summary>
		/// ShapePattern scales this to 0.87 for eight one-row images and to 1 for two rows, and
		/// SetPosition moves it.
		/// </summary>
		[SerializeField] private RectTransform _fistRowMovableRectTransform;
		[SerializeField] private RectTransform _firstRowTransform;
		[SerializeField] private HorizontalLayoutGroup _firstRowHorizontalLayout;
		[SerializeField] private GameObject _middleGameObject;
		/// <summary>
		/// Parent of the centre image when a two-row pattern has an odd count.
		/// </summary>
		[SerializeField] private RectTransform _middleTransform;
		[SerializeField] private GameObject _secondRowGameObject;
		[SerializeField] private RectTransform _secondRowTransform;
		[SerializeField] private HorizontalLayoutGroup _secondRowHorizontalLayout;
		[SerializeField] private GameObject _decoration;
		#endregion
		
		#region PUBLIC PROPERTIES

		public GameObject GameObject => _shapePattern;
		
		public RectTransform FistRowMovableRectTransform => _fistRowMovableRectTransform;

		public RectTransform FirstRowTransform => _firstRowTransform;

		public HorizontalLayoutGroup FirstRowHorizontalLayout => _firstRowHorizontalLayout;

		public GameObject MiddleGameObject => _middleGameObject;

		public RectTransform MiddleTransform => _middleTransform;

		public GameObject SecondRowGameObject => _secondRowGameObject;

		public RectTransform SecondRowTransform => _secondRowTransform;

		public HorizontalLayoutGroup SecondRowHorizontalLayout => _secondRowHorizontalLayout;
		
		public GameObject Decoration => _decoration;
		#endregion
	}
}
