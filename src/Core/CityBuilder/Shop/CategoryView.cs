/*
 * Toggles a shop category between usable and disabled by switching its button and its color
 * manager together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.CityBuilder.Shop
{
	public class CategoryView : MonoBehaviour
	{
		[SerializeField] private Button _categoryButton;
		[SerializeField] private UIColorManager _uiColorManager;

		public void SetInteractable(bool isInteractable)
		{
			_categoryButton.interactable = isInteractable;
			_uiColorManager.SetInteractable(isInteractable);
		}
	}
	
}
