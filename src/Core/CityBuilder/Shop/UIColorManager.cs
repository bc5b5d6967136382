/*
 * Dims or restores a set of CategoryViewItem colors. On the first SetInteractable call the current
 * colors are saved as the originals, and every call then applies either those originals or each
 * item's NonInteractableColor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Core.CityBuilder.Shop
{
    public class UIColorManager : MonoBehaviour
    {
        [SerializeField]
        private List<CategoryViewItem> _affectedItems;

        /// <summary>
        /// Matched by index to _affectedItems; it stays null until the first SetInteractable call.
        /// </summary>
        private List<Color> _affectedImagesOriginalColors;

        public void SetInteractable(bool isInteractable)
        {
            if (_affectedImagesOriginalColors == null)
            {
                FetchOriginalColors();
            }

            for (int i = 0; i < _affectedItems.Count; i++)
            {
                _affectedItems[i].Color = isInteractable ? _affectedImagesOriginalColors[i] : _affectedItems[i].NonInteractableColor;
            }
        }

        private void FetchOriginalColors()
        {
            _affectedImagesOriginalColors = new List<Color>();
            
            for (int i = 0; i < _affectedItems.Count; i++)
            {
                _affectedImagesOriginalColors.Add(_affectedItems[i].Color);
            }
        }
    }
}
