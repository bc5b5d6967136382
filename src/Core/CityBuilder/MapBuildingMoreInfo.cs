/*
 * Shows the building detail popup. Show locks picking and the camera, opens the content and fills
 * in the name, description and sprite from the building's data. Hide removes both locks and closes
 * the popup. Show and Hide must be paired, because only Hide unlocks.
 */
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Core.CityBuilder
{
    public class MapBuildingMoreInfo : MonoBehaviour
    {
        [SerializeField] private GameObject _content;
        [SerializeField] private TextTranslator _nameTranslator;
        [SerializeField] private TextTranslator _descriptionTranslator;
        [SerializeField] private Image _buildingImage;

        public void Show(CBBuildingDefinition building)
        {
            GameController.Instance.PickableSystem.Locked = true;
            GameController.Instance.CameraController.LockCamera();
            _content.SetActive(true);
            // Name and description go through SetImmediate on the translators, while the sprite is
            // assigned directly.
            _nameTranslator.SetImmediate(building.BuildingData._name);
            _descriptionTranslator.SetImmediate(building.BuildingData._description);
            _buildingImage.sprite = building.BuildingData._sprite;
        }

        public void Hide()
        {
            GameController.Instance.PickableSystem.Locked = false;
            GameController.Instance.CameraController.UnlockCamera();
            _content.SetActive(false);
        }
    }
}
