/*
 * Confirm/deny popup that floats over a building being placed. Init wires both buttons to raise
 * OnDenyClicked or OnConfirmClicked, and leaves the popup closed. Open records the building and
 * the transform to follow, then starts per-frame updates. LateUpdate moves the popup to that
 * transform's position on the map canvas and enables confirm only while the building is available.
 * Close stops those updates and hides the content.
 */
using Core.CityBuilder.Shop;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Core.CityBuilder
{
    public class BuildingConfirmationController : MonoBehaviour
    {
        [SerializeField] private GameObject _content;
        [SerializeField] private Button _denyButton;
        [SerializeField] private Button _confirmButton;
        [SerializeField] private UIColorManager _colorManager;

        private bool _updatePositionEveryFrame = false;
        private Transform _transformToFollow;
        private CBBuildingDefinition _buildingDefinition;

        public event Action OnDenyClicked;
        public event Action OnConfirmClicked;

        public void Init()
        {
            _denyButton.onClick.AddListener(() =>
            {
                // The pickable system is locked before the handlers run and cleared a frame later
                // by UnlockNextFrame. The coroutine runs on GameController.Instance, so it still
                // completes if this object is deactivated in the meantime.
                GameController.Instance.PickableSystem.Locked = true;
                OnDenyClicked?.Invoke();
                GameController.Instance.StartCoroutine(UnlockNextFrame());
            });
            _confirmButton.onClick.AddListener(() =>
            {
                GameController.Instance.PickableSystem.Locked = true;
                OnConfirmClicked?.Invoke();
                GameController.Instance.StartCoroutine(UnlockNextFrame());
            });
            Close();
        }

        public void Open(Transform transformToFollow, CBBuildingDefinition buildingDefinition)
        {
            _buildingDefinition = buildingDefinition;
            _updatePositionEveryFrame = true;
            _transformToFollow = transformToFollow;
            _content.SetActive(true);
            // Confirm starts disabled, and LateUpdate then sets it from IsAvailable on each frame
            // while the popup is open.
            _confirmButton.interactable = false;
            UpdateInteractableColors();
        }

        public void Close()
        {
            _updatePositionEveryFrame = false;
            _content.SetActive(false);
        }

        private void LateUpdate()
        {
            if (_updatePositionEveryFrame)
            {
                // _transformToFollow and _buildingDefinition come from Open and are read only
                // while _updatePositionEveryFrame is true, which Open sets and Close clears.
                transform.position = UtilFunctions.WorldToCanvasPosition(GameController.Instance.MapUI.GetComponent<Canvas>(), GameController.Instance.MapUI.GetComponent<RectTransform>(), Camera.main, _transformToFollow.position);
                _confirmButton.interactable = _buildingDefinition.IsAvailable;
                UpdateInteractableColors();
            }
        }

        private void UpdateInteractableColors()
        {
            _colorManager.SetInteractable(_confirmButton.interactable);
        }

        IEnumerator UnlockNextFrame()
        {
            yield return null;
            GameController.Instance.PickableSystem.Locked = false;
        }
    }
}
