/*
 * Displays one shape of a pattern. SetUpImage starts an asynchronous sprite load, tints the image
 * and sizes it; when the load calls back, the sprite is assigned and OnImageAsociated fires, which
 * tells an owner the shape is ready. A cover object is toggled to hide or reveal the shape.
 */
using Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.Motors.Commons.ShapePattern
{
	public class PatternImage : MonoBehaviour
	{
		#region CONSTS

		private const float IMAGE_SIZE = 175;
		#endregion
		#region SERIALIZED VARIABLES

		[SerializeField] private RectTransform _imageTransform;
		[SerializeField] private Image _shapeImage;
		[SerializeField] private GameObject _cover;
		#endregion
		#region PUBLIC VARIABLES

		public PatternImageParameters PatternImageParameters { get; private set; }
		
		public bool HasAsociatedImage { get => _shapeImage.sprite != null; }
		
		public UnityAction OnImageAsociated = () => { };
		
		#endregion
		#region PUBLIC METHODS

		public void SetUpImage(PatternImageParameters patternImageParameters)
		{
			patternImageParameters.CategorizedSprite.LoadAsync(OnSpriteLoaded);
			_shapeImage.color = patternImageParameters.Color;
			// Side is 175 times Size; a Size of 0.4 gives 70 by 70.
			_imageTransform.sizeDelta = Vector2.one * (IMAGE_SIZE * patternImageParameters.Size);
			PatternImageParameters = patternImageParameters;
		}

		public void ShowImage()
		{
			_cover.SetActive(false);
		}

		public void HideImage()
		{
			_cover.SetActive(true);
		}
		#endregion
		#region PRIVATE METHODS

		private void OnSpriteLoaded(Sprite sprite)
		{
			_shapeImage.sprite = sprite;
			OnImageAsociated.Invoke();
		}
		#endregion
	}
}
