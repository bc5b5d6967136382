/*
 * Represents a placed building on the isometric city map. Init copies the type id, row, column and
 * flip from a serialized entity, then sets up the pickable element's sprite, size and sorting, and
 * subscribes to its select, move, deselect, place-change and premium-popup events. Each handler
 * only forwards the event, with this building, to the map controller, which decides what happens.
 * The highlight methods swap the element's materials, and OnDestroy removes the subscriptions.
 * Init must run before any event fires, because every handler dereferences _mapController.
 */
using Core.CityBuilder.Entities;
using UnityEngine;

namespace Core.CityBuilder
{
    public class CBBuildingDefinition : MonoBehaviour, ICBHasIsometricPosition
    {
        [SerializeField] private PickableElement _pickableElement;

        [SerializeField]
        private int _buildingTypeId;
        [SerializeField]
        private int _row;
        [SerializeField]
        private int _column;

        private CBMapController _mapController;

        private bool _isHighlighting;
        private bool _isAvailable;

        public int BuildingTypeId
        {
            get => _buildingTypeId;
            private set => _buildingTypeId = value;
        }

        /// <summary>
        /// Setting Row also sets the renderer's sortingOrder to the row, so a building on row 4
        /// draws above one on row 3 within the same layer. Column has no such side effect.
        /// </summary>
        public int Row
        {
            get => _row;
            set
            {
                _row = value;
                UpdateSortingOrders();
            }
        }

        public int Column
        {
            get => _column;
            set => _column = value;
        }

        public BuildingDataEntityExtended BuildingData { get; private set; }
        public CBBuildingEntity SerializedData { get; private set; }
        public PickableElement PickableElement => _pickableElement;

        /// <summary>
        /// Column becomes x and Row becomes y, with z at zero: row 3, column 5 gives (5, 3, 0).
        /// </summary>
        public Vector3 Position => new Vector2(Column, Row);

        public bool IsAvailable => _isAvailable;

        public bool IsShowingArrow { get; set; }

        public bool IsPremiumLocked { get; set; }

        public void Init(
            CBMapController mapController,
            CBBuildingEntity serializedData,
            BuildingDataEntityExtended buildingData
        ) {
            _mapController = mapController;
            SerializedData = serializedData;
            
            _buildingTypeId = SerializedData.buildingTypeId;
            // Assigning through the property rather than the field sets the sorting order along
            // with the row.
            Row = SerializedData.row;
            Column = SerializedData.column;
            // The serialized rotation flag maps directly to a horizontal flip of the sprite.
            PickableElement.Renderer2D.flipX = serializedData.rotation;
            BuildingData = buildingData;
            UpdateSortingOrders();

            _pickableElement.Renderer2D.sprite = BuildingData._sprite;
            _pickableElement.Renderer2D.sortingOrder = Row;
            _pickableElement.Renderer2D.sortingLayerName = "Items";
            _pickableElement.Size = BuildingData._baseSize;
            // These subscriptions are removed only in OnDestroy.
            _pickableElement.OnSelected += OnSelected;
            _pickableElement.OnMoved += OnMoved;
            _pickableElement.OnDeselected += OnDeselected;
            _pickableElement.OnPlaceChanged += OnPlacePositionIsChanged;
            _pickableElement.ShowPremiumPopupEvent += ShowPremiumPopupEvent;
        }

        /// <summary>
        /// Green marks an available spot and red an unavailable one. The flag is stored so that
        /// IsAvailable reports the result of the latest call.
        /// </summary>
        public void Highlight(bool isAvailable)
        {
            if (!_isHighlighting)
            {
                _isHighlighting = true;
            }

            _isAvailable = isAvailable;

            if (_isAvailable)
            {
                _pickableElement.SetGreenHighlightMaterial();
            }
            else
            {
                _pickableElement.SetRedHighlightMaterial();
            }
        }

        /// <summary>
        /// Besides the blue material, this subscribes to the map controller's arrow tick so the
        /// material alpha follows it. StopHighlight does not remove that subscription; only
        /// OnDestroy does.
        /// </summary>
        public void HighlightBlue()
        {
            _pickableElement.SetBlueHighlightMaterial();

            if (_mapController != null)
            {
                _mapController.OnArrowHighlightTick += HighlightTick;
            }
        }

        public void StopHighlight() {
            // While an arrow is shown, the current highlight is kept, and IsAvailable is not
            // reset.
            if (IsShowingArrow) return;

            if (_isHighlighting)
            {
                _isHighlighting = false;
            }

            _pickableElement.SetDefaultMaterial();
            _isAvailable = false;
        }

        public void CreateConfirmPrompts()
        {
            // Opens the confirmation UI anchored at this building's transform.
            GameController.Instance.BuildingSelectedController.ConfirmationController.Open(transform, this);
        }

        private void OnDestroy()
        {
            _pickableElement.OnSelected -= OnSelected;
            _pickableElement.OnMoved -= OnMoved;
            _pickableElement.OnDeselected -= OnDeselected;
            _pickableElement.OnPlaceChanged -= OnPlacePositionIsChanged;
            _pickableElement.ShowPremiumPopupEvent -= ShowPremiumPopupEvent;

            // _mapController is null when Init never ran, so the guard avoids a null dereference
            // during teardown.
            if (_mapController != null)
            {
                _mapController.OnArrowHighlightTick -= HighlightTick;
            }
        }

        private void ShowPremiumPopupEvent()
        {
            _mapController.OnShowPremiumPopupEvent(this);
        }

        private void OnSelected(bool isAvailable)
        {
            _mapController.OnBuildingSelected(this, isAvailable);
        }

        private void OnMoved(bool isAvailable)
        {
            _mapController.OnBuildingMoved(this, isAvailable);
        }

        private void OnDeselected()
        {
            _mapController.OnBuildingDeselected(this);
        }

        private void OnPlacePositionIsChanged()
        {
            _mapController.OnBuildingPositionIsChanged(this);
        }

        /// <summary>
        /// Keeps the material's RGB and replaces only the alpha with the value the map controller
        /// supplies on each tick.
        /// </summary>
        private void HighlightTick(float lerpedAlpha)
        {
            _pickableElement.Renderer2D.material.color = new Color(
                _pickableElement.Renderer2D.material.color.r,
                _pickableElement.Renderer2D.material.color.g,
                _pickableElement.Renderer2D.material.color.b,
                lerpedAlpha
            );
        }

        private void UpdateSortingOrders()
        {
            _pickableElement.Renderer2D.sortingOrder = Row;
        }
    }
}
