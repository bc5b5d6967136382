/*
 * Action panel for the currently selected building. Init clears and re-adds the listeners on its
 * four buttons, then initialises the placement and delete confirmation controllers, which it
 * exposes to callers. Remove and delete both open the delete confirmation for the last picked
 * building, flip asks the map controller to flip it, and info deselects it and shows its details.
 * Open shows the panel, hiding flip, info and delete while the picked object is being created from
 * the shop.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.CityBuilder
{
    public class BuildingSelectedUIController : MonoBehaviour
    {
        [SerializeField] MapUIController _mapUIController;
        [SerializeField] private Button _removeSelectedBuildingButton;
        [SerializeField] private Button _infoSelectedBuildingButton;
        [SerializeField] private Button _flipSelectedBuildingButton;
        [SerializeField] private Button _deleteSelectedBuildingButton;
        [SerializeField] private GameObject _content;
        [SerializeField] private BuildingConfirmationController _confirmationController;
        [SerializeField] private MapBuildingMoreInfo _mapBuildingMoreInfo;
        [SerializeField] private DeleteConfirmationController _deleteConfirmationController;

        public BuildingConfirmationController ConfirmationController => _confirmationController;
        public DeleteConfirmationController DeleteConfirmationController => _deleteConfirmationController;

        public void Init()
        {
            // RemoveAllListeners before each AddListener means repeated Init calls leave exactly
            // one handler per button.
            _removeSelectedBuildingButton.onClick.RemoveAllListeners();
            _removeSelectedBuildingButton.onClick.AddListener(() => { OnRemoveSelectedBuildingClicked(); });

            _flipSelectedBuildingButton.onClick.RemoveAllListeners();
            _flipSelectedBuildingButton.onClick.AddListener(() => { GameController.Instance.MapController.FlipBuilding(); });

            _infoSelectedBuildingButton.onClick.RemoveAllListeners();
            _infoSelectedBuildingButton.onClick.AddListener(() => { ShowMoreInfoUI(GameController.Instance.MapController.LastPickedObject.Building); });

            _deleteSelectedBuildingButton.onClick.RemoveAllListeners();
            _deleteSelectedBuildingButton.onClick.AddListener(() => { OnRemoveSelectedBuildingClicked(); });

            // The confirmation controllers add their button listeners without clearing them first,
            // so each Init call here adds another set to those buttons.
            _confirmationController.Init();
            _deleteConfirmationController.Init();
        }

        public void Open(CBBuildingDefinition buildingDefinition)
        {
            _content.SetActive(true);
            // The shop state comes from the map controller's last picked object, not from the
            // buildingDefinition argument.
            ShowSelectedBuildingsOptions(GameController.Instance.MapController.LastPickedObject.IsCreatingFromShop);
        }

        public void Close()
        {
            _content.SetActive(false);
        }

        private void ShowMoreInfoUI(CBBuildingDefinition building)
        {
            GameController.Instance.PickableSystem.DeselectLastPickedObject(false);
            _mapBuildingMoreInfo.Show(building);
        }

        private void ShowSelectedBuildingsOptions(bool isCreatingFromShop)
        {
            // Only the remove button stays visible while placing from the shop; for example,
            // isCreatingFromShop true hides flip, info and delete.
            _flipSelectedBuildingButton.gameObject.SetActive(!isCreatingFromShop);
            _infoSelectedBuildingButton.gameObject.SetActive(!isCreatingFromShop);
            _deleteSelectedBuildingButton.gameObject.SetActive(!isCreatingFromShop);
        }

        private void OnRemoveSelectedBuildingClicked()
        {
            // Reads the picked building from PickableSystem, while the info button reads it from
            // MapController.
            _deleteConfirmationController.Open(GameController.Instance.PickableSystem.LastPickedObject.Building);
        }
    }
}
