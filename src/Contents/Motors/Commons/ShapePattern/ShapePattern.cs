/*
 * Lays out PatternImage shapes built from a parameter array and reveals or hides them by parameter
 * index. Init records whether the count is even or odd, then makes one image per parameter. Up to
 * eight go in one row. More are split into a first row, a middle slot for odd counts, and a second
 * row that takes its parameters in reverse. Each image's load callback shows the pattern once all
 * listed images have sprites. ShowImage and HideImage map a parameter index back to the list
 * index.
 */
using System.Collections.Generic;
using Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.ShapePattern
{
	public class ShapePattern : MonoBehaviour
	{
		#region CONSTS

		private const int ONE_LNE_FIRST_ROW_PADDING = 25;
		/// <summary>
		/// Uniform scale given to the first row when exactly eight images share one row.
		/// </summary>
		public const float SCALE_EIGHTH_PARAMETER = .87f;
		#endregion
		#region SERIALIZED VARIABLES

		[SerializeField] private ShapePatternDependencies _dependencies;
		[SerializeField] private GameObject _shapeImagePrefab;
		#endregion
		#region PRIVATE VARIABLES

		private ShapePatternType _patternType;
		private bool _isOneRow;
		
		/// <summary>
		/// Kept in instantiation order (first row, middle, then second row), which differs from
		/// parameter order in two-row layouts.
		/// </summary>
		public List<PatternImage> PatternImages { get; } = new List<PatternImage>();
		#endregion
		#region PUBLIC METHODS

		public void Clear()
		{
			foreach (PatternImage image in PatternImages)
				Destroy(image.gameObject);
			PatternImages.Clear();
		}

		public void Init(PatternImageParameters[] patternImageParameters)
		{
			_patternType = IsEvenNumber(patternImageParameters.Length) ?
					ShapePatternType.Even :
					ShapePatternType.Odd;
			AddImages(patternImageParameters);
		}

		public void SetPosition(Vector3 position)
		{
			_dependencies.FistRowMovableRectTransform.localPosition = position;
		}

		public void Show()
		{
			_dependencies.GameObject.SetActive(true);
		}

		public void Hide()
		{
			_dependencies.GameObject.SetActive(false);
		}

		public void ShowImage(int imageID)
		{
			if (_isOneRow)
			{
				PatternImages[imageID].ShowImage();
				return;
			}

			// Two rows: parameter indices up to (Count-1)/2 keep their list index and later ones
			// were stored reversed. With 10 images, 5 maps to 9 and 9 to 5; with 9, index 4 is the
			// middle and 5 maps to 8.
			if (imageID <= (PatternImages.Count - 1) / 2)
				PatternImages[imageID].ShowImage();
			else
			{
				int modulus = imageID - (PatternImages.Count - 1) / 2;
				if (modulus == 0)
					PatternImages[(PatternImages.Count + 1) / 2].ShowImage();
				else
					PatternImages[PatternImages.Count - modulus].ShowImage();
			}
		}

		public void HideImage(int imageID)
		{
			if (_isOneRow)
			{
				PatternImages[imageID].HideImage();
				return;
			}

			if (imageID <= (PatternImages.Count - 1) / 2)
				PatternImages[imageID].HideImage();
			else
			{
				int modulus = imageID - (PatternImages.Count - 1) / 2;
				if (modulus == 0)
					PatternImages[(PatternImages.Count + 1) / 2].HideImage();
				else
					PatternImages[PatternImages.Count - modulus].HideImage();
			}
		}

		public bool IsLastPatternValue(int idImageToHide) => idImageToHide == PatternImages.Count - 1;
		#endregion
		#region PRIVATE METHODS

		private void AddImages(PatternImageParameters[] patternImageParameters)
		{
			// Eight or fewer images use one row; each branch sets the first-row scale and toggles
			// the second row, middle slot and decoration.
			_isOneRow = patternImageParameters.Length <= 8;
			if (_isOneRow)
				SetUpOneRowShapePattern(patternImageParameters.Length);
			else
			{
				_dependencies.FistRowMovableRectTransform.localScale = Vector3.one;
				_dependencies.SecondRowGameObject.SetActive(true);
				_dependencies.Decoration.SetActive(true);
				_dependencies.MiddleGameObject.SetActive(true);
			}

			for (int i = 0; i < patternImageParameters.Length; i++)
			{
				Transform parent = DecideParent(patternImageParameters.Length, i);

				var instatiatedImage = _shapeImagePrefab.InstantiateAndGet<PatternImage>(parent);
				// Assigned before SetUpImage starts the sprite load, so a load that completes at
				// once still reaches this handler.
				instatiatedImage.OnImageAsociated = OnImageFinishedInstatiation;
				SetUpImage(patternImageParameters, i, instatiatedImage);
				PatternImages.Add(instatiatedImage);
			}
		}
		
		private void OnImageFinishedInstatiation()
		{
			// Shows the pattern only when every image currently in the list has a sprite.
			foreach (var patternImage in PatternImages)
			{
				if (!patternImage.HasAsociatedImage)
					return;
			}
			Show();
		}

		private void SetUpOneRowShapePattern(int numParameters)
		{
			// Exactly eight shapes shrink the row to 0.87 scale; fewer keep whatever scale it had.
			if (numParameters == 8)
				_dependencies.FistRowMovableRectTransform.localScale = Vector3.one * SCALE_EIGHTH_PARAMETER;
			_dependencies.FirstRowHorizontalLayout.padding = new RectOffset(ONE_LNE_FIRST_ROW_PADDING, ONE_LNE_FIRST_ROW_PADDING, ONE_LNE_FIRST_ROW_PADDING, ONE_LNE_FIRST_ROW_PADDING);
			_dependencies.FistRowMovableRectTransform.localPosition = Vector3.zero;
			LayoutRebuilder.MarkLayoutForRebuild(_dependencies.FirstRowTransform);
			_dependencies.SecondRowGameObject.SetActive(false);
			_dependencies.Decoration.SetActive(false);
			_dependencies.MiddleGameObject.SetActive(false);
		}

		private void SetUpImage(PatternImageParameters[] patternImageParameters, int i, PatternImage instantiatedImage)
		{
			if (_isOneRow)
			{
				instantiatedImage.SetUpImage(patternImageParameters[i]);
				return;
			}

			// j is the parameter index for child i, with second-row children reversed. With n=10,
			// i 5..9 get j 9..5; with n=9, i 0..4 keep j=i and i 5..8 get j 8..5.
			int j;
			switch (_patternType)
			{
				case ShapePatternType.Even:
					j = i < patternImageParameters.Length / 2
						? i
						: patternImageParameters.Length - i + (patternImageParameters.Length / 2 - 1);
					break;
				default:
					j = i <= patternImageParameters.Length / 2
						? i
						: patternImageParameters.Length - i + patternImageParameters.Length / 2;
					break;
			}

			instantiatedImage.SetUpImage(patternImageParameters[j]);
		}

		private Transform DecideParent(int patternImageParametersLength, int i)
		{
			if (_isOneRow)
				return _dependencies.FirstRowTransform;

			switch (_patternType)
			{
				case ShapePatternType.Odd:
					// Odd counts put element n/2 in the middle slot: with 9, indices 0-3 go to the
					// first row, 4 to the middle and 5-8 to the second.
					if (i == patternImageParametersLength / 2)
						return _dependencies.MiddleTransform;
					return i < patternImageParametersLength / 2 ? _dependencies.FirstRowTransform : _dependencies.SecondRowTransform;
				default:
					return i < patternImageParametersLength / 2 ? _dependencies.FirstRowTransform : _dependencies.SecondRowTransform;
			}
		}

		private bool IsEvenNumber(int number) => number % 2 == 0;
		#endregion
	}
}
