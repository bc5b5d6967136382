/*
 * Confirmation popup for deleting a placed building. Open locks the camera and picking, stores the
 * building, shows the price note only when the building costs coins or gems, and subscribes its
 * own handlers to the confirm and deny events raised by the buttons wired in Init. Confirming
 * refunds the building, deselects and destroys it on the map, and sends a removal request with its
 * serialized id before closing. Close unsubscribes those handlers, deselects the picked object
 * unless it was deleted, hides the content, and unlocks interaction on the next frame.
 */
using Core.Game.GameRequests;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Core.CityBuilder
{
    public class DeleteConfirmationController : MonoBehaviour
    {
        [SerializeField] private GameObject _content;
        [SerializeField] private GameObject _pricedBuildingTextGO;
        [SerializeField] private Button _denyButton;
        [SerializeField] private Button _confirmButton;
        private CBBuildingDefinition _buildingDefinition;
        private bool _buildingDeleted;
        public CBBuildingDefinition BuildingDefinition => _buildingDefinition;

        public event Action OnDenyClicked;
        public event Action OnConfirmClicked;

        public void Init()
        {
            _denyButton.onClick.AddListener(() =>
            {
                OnDenyClicked?.Invoke();
            });
            _confirmButton.onClick.AddListener(() =>
            {
                OnConfirmClicked?.Invoke();
            });
        }

        public void Open(CBBuildingDefinition buildingDefinition)
        {
            // Reset on each Open so that Close deselects only when the delete was not confirmed.
            _buildingDeleted = false;
            GameController.Instance.CameraController.LockCamera();
            GameController.Instance.PickableSystem.Locked = true;
            _buildingDefinition = buildingDefinition;
            _content.SetActive(true);
            _pricedBuildingTextGO.SetActive(buildingDefinition.BuildingData._coins > 0 || buildingDefinition.BuildingData._gems > 0);
            // Handlers are added on each Open and removed in Close, so every Open must be paired
            // with a Close; opening twice without closing makes each click run its handler twice.
            OnConfirmClicked += HandleConfirmClicked;
            OnDenyClicked += HandleDenyClicked;
        }

        public void Close()
        {
            // The unlock waits one frame, and the coroutine runs on this component, so this
            // GameObject must stay active until then.
            StartCoroutine(UnlockNextFrame());
            if (!_buildingDeleted) GameController.Instance.PickableSystem.DeselectLastPickedObject(true);
            _content.SetActive(false);
            OnConfirmClicked -= HandleConfirmClicked;
            OnDenyClicked -= HandleDenyClicked;
        }

        IEnumerator UnlockNextFrame()
        {
            yield return null;
            GameController.Instance.PickableSystem.Locked = false;
            GameController.Instance.CameraController.UnlockCamera();
        }

        private void HandleConfirmClicked()
        {
            // Set before Close so that Close skips deselecting the building that is about to be
            // destroyed.
            _buildingDeleted = true;
            GameController.Instance.ShopController.RefundBuilding(_buildingDefinition);
            GameController.Instance.MapController.OnBuildingDeselected(_buildingDefinition);
            GameController.Instance.MapController.DestroyBuilding(_buildingDefinition, true);
            GameRequestsController.CityRequests.RemoveBuilding(_buildingDefinition.SerializedData.id);
            Close();
        }

        private void HandleDenyClicked()
        {
            Close();
        }
    }
}
