/*
 * Builds and runs the isometric city map. It holds the tile grid as rows of element definitions,
 * plus the placed buildings and their serialized entities, and converts between grid and world
 * coordinates. Loading goes LoadAndClearCity, then the map serializer, then LoadCity, which
 * initialises tiles, instantiates each stored building, registers its footprint with the pickable
 * system and rebuilds the serialized grid through SetElements. Selection, move and deselection
 * callbacks drive a looping highlight coroutine over the tiles a building may use. Creating,
 * flipping, storing and destroying buildings keep _buildings, _mapBuildingsEntity and the
 * collision map matched and send move or remove requests, while the session arrow and the premium
 * popup with its parental check lock and unlock picking and the camera around those flows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.CityBuilder.Entities;
using Core.Game.Data;
using Core.Game.GameRequests;
using Core.Premium.Popup;
using JetBrains.Annotations;
using NaughtyAttributes;
using UnityEngine;

namespace Core.CityBuilder
{
    /// <summary>
    /// Most map methods read _elementMatrix, which is null after ClearCity until SetElements or a
    /// load assigns it again.
    /// </summary>
    public class CBMapController : MonoBehaviour
    {
        /// <summary>
        /// Tile footprint in world units, with a 2:1 width-to-height ratio; a grid step moves half
        /// of each, so one column is 0.5 to the right and one row is 0.25 down.
        /// </summary>
        private const float TILE_WIDTH = 1f;
        private const float TILE_HEIGHT = 0.5f;

        /// <summary>
        /// Seconds for one fade direction in both highlight loops; a full in-and-out cycle takes
        /// twice this.
        /// </summary>
        private const float HIGHLIGHT_TIME = 1;

        [SerializeField]
        private CBMapOverlayController _mapOverlayController;

        [SerializeField]
        private PickableSystem _pickableSystem;

        [SerializeField]
        private GameObject _tilePrefab;

        [SerializeField]
        private GameObject _buildingPrefab;

        [SerializeField]
        private GameObject _sessionArrowInstance;

        [SerializeField]
        private CBBuildingCollectionController _buildingCollection;

        [SerializeField]
        private BuildingSelectedUIController _buildingSelectedUI;

        /// <summary>
        /// Placed buildings of this map; ReadOnly only stops editing in the inspector.
        /// DestroyBuilding and StoreBuilding keep it matched with
        /// _mapBuildingsEntity.buildingEntities.
        /// </summary>
        [SerializeField]
        [ReadOnly]
        private List<CBBuildingDefinition> _buildings;

        /// <summary>
        /// Tile grid indexed as [row]._elementRow[column]; rows may differ in length and hold null
        /// cells, which each loop here skips.
        /// </summary>
        [SerializeField]
        private ElementMatrix[] _elementMatrix;

        [SerializeField]
        private TextAsset _cityDefaultJson;

        [SerializeField]
        private TextAsset _buildingsDefaultJson;

        [SerializeField]
        private PremiumPopupController _premiumPopupController;

        [SerializeField]
        private ParentalPanelController _parentalPanelController;

        /// <summary>
        /// Serializable copy of the grid, rebuilt by SetElements; LoadCity reads its row and column
        /// counts back.
        /// </summary>
        public CBElementDefinitionSerializedCollection _serializedElementsCollection;

        /// <summary>
        /// Stored building entities; when a building is destroyed its entry is matched by
        /// SerializedData.id.
        /// </summary>
        public CBMapBuildingsEntity _mapBuildingsEntity;

        private CBMapSerializer _mapSerializer;

        /// <summary>
        /// Handle of the running tile highlight loop; null means none runs, and
        /// HighlightAffectedElements starts one only in that case.
        /// </summary>
        private Coroutine _highlightAffectedElementsCoroutine;

        /// <summary>
        /// PickableElement components found on grid tiles during the last SetElements call.
        /// </summary>
        public List<PickableElement> UnBuildableTilesPickableElements { get; private set; }

        public CBBuildingCollectionController BuildingCollection
        {
            get => _buildingCollection;
            set => _buildingCollection = value;
        }

        public ElementMatrix[] MapElementMatrix => _elementMatrix;

        public PickableElement LastPickedObject => _pickableSystem?.LastPickedObject;

        public TextAsset CityDefaultJson => _cityDefaultJson;

        public TextAsset BuildingsDefaultJSON => _buildingsDefaultJson;

        /// <summary>
        /// Raised every frame by the tile highlight loop with an alpha in [0, 1].
        /// </summary>
        public event Action<float> OnHighlightTick;
        /// <summary>
        /// Raised every frame by the arrow highlight loop with an alpha in [0, 0.5].
        /// </summary>
        public event Action<float> OnArrowHighlightTick;
        /// <summary>
        /// Raised by StoreBuilding when a building not yet in _buildings is stored.
        /// </summary>
        public event Action OnNewBuildingPositioned;
        /// <summary>
        /// Raised at the end of every DestroyBuilding call, including each one made by
        /// DestroyBuildings.
        /// </summary>
        public event Action OnBuildingDestroyed;

        /// <summary>
        /// Set by LoadSessionArrow to whether a building for the arrow was found.
        /// </summary>
        public bool IsThereSessionArrow { get; set; }

        /// <summary>
        /// The pickable system is initialised before the overlay, which passes it on to each
        /// premium zone lock's CheckVisibility.
        /// </summary>
        public void Init(GameRequestsController.CityRequests.CompleteCityData completeCityData)
        {
            _pickableSystem.Init(completeCityData);

            _mapOverlayController.Init(GameController.Instance.UnlockedZonesLevel, _pickableSystem);
        }

        /// <summary>
        /// Takes the tile grid and building list and rebuilds the serialized grid from them. Each
        /// non-null row gets an array of the same length and each non-null tile a
        /// CBElementDefinitionSerialized, while null rows or cells stay null in the copy. It also
        /// restarts UnBuildableTilesPickableElements with every tile that carries a
        /// PickableElement.
        /// </summary>
        public void SetElements(ElementMatrix[] elementMatrix, List<CBBuildingDefinition> buildings, int rowCount, int columnCount)
        {
            _elementMatrix = elementMatrix;

            _buildings = buildings;

            _serializedElementsCollection = new CBElementDefinitionSerializedCollection();

            _serializedElementsCollection._rowCount = rowCount;

            _serializedElementsCollection._columnCount = columnCount;

            // Sized from the matrix itself; rowCount and columnCount are only stored, not checked
            // against it.
            _serializedElementsCollection._serializedElementsRows = new CBElementDefinitionSerializedRow[_elementMatrix.Length];

            UnBuildableTilesPickableElements = new List<PickableElement>();

            for (var iRow = 0; iRow < _elementMatrix.Length; iRow++)
            {
                CBElementDefinition[] elementRow = _elementMatrix[iRow]._elementRow;

                if (elementRow != null)
                {
                    _serializedElementsCollection._serializedElementsRows[iRow] = new CBElementDefinitionSerializedRow
                    {
                        _rowElements = new CBElementDefinitionSerialized[elementRow.Length]
                    };

                    for (var iColumn = 0; iColumn < _elementMatrix[iRow]._elementRow.Length; iColumn++)
                    {
                        if (elementRow[iColumn] != null)
                        {
                            _serializedElementsCollection._serializedElementsRows[iRow]._rowElements[iColumn] = new CBElementDefinitionSerialized(elementRow[iColumn]);

                            PickableElement pickableElement = elementRow[iColumn].GetComponent<PickableElement>();

                            if (pickableElement != null)
                            {
                                UnBuildableTilesPickableElements.Add(pickableElement);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the entity list with a fresh CBBuildingEntity for each entry of _buildings, in
        /// the same order.
        /// </summary>
        public void SerializeBuildings()
        {
            _mapBuildingsEntity.buildingEntities = new List<CBBuildingEntity>(_buildings.Count);

            foreach (var buildingDefinition in _buildings)
            {
                _mapBuildingsEntity.buildingEntities.Add(new CBBuildingEntity(buildingDefinition));
            }
        }


        /// <summary>
        /// Asks the collision map whether a 1×1 footprint at the tile is taken; x carries the
        /// column and y the row, as in every Vector2 position here.
        /// </summary>
        public bool IsOccupiedByBuilding(CBElementDefinition elementDefinition)
        {
            return _pickableSystem.CheckMapCollision(new Vector2(elementDefinition.Column, elementDefinition.Row), Vector2.one);
        }

        /// <summary>
        /// Only premium-locked buildings open the popup. Picking and the camera are locked first
        /// and unlocked again by whichever path ends the flow: the close callback, or the parental
        /// panel's back or submit result.
        /// </summary>
        public void OnShowPremiumPopupEvent(CBBuildingDefinition buildingDefinition)
        {
            if (!buildingDefinition.IsPremiumLocked)
            {
                return;
            }

            LockInteraction();
            _premiumPopupController.Show(PremiumPopupController.OriginalCallerType.CITY, OkCustomCallback, CloseCustomCallback);
        }

        /// <summary>
        /// Subscribes to the parental panel before showing it; both handlers below remove both
        /// subscriptions, so a finished flow leaves none behind and the next one adds them afresh.
        /// </summary>
        private void OkCustomCallback()
        {
            _parentalPanelController.OnSubmitResult += ParentalPanelControllerOnSubmitResult;
            _parentalPanelController.OnBackButtonPressed += ParentalPanelControllerOnBackButtonPressed;

            _premiumPopupController.Hide();
            _parentalPanelController.Show();
        }

        private void ParentalPanelControllerOnBackButtonPressed()
        {
            _parentalPanelController.OnSubmitResult -= ParentalPanelControllerOnSubmitResult;
            _parentalPanelController.OnBackButtonPressed -= ParentalPanelControllerOnBackButtonPressed;

            UnlockInteraction();
        }

        /// <summary>
        /// Interaction is unlocked whatever the result; only a valid parental answer goes on to the
        /// payment scene.
        /// </summary>
        private void ParentalPanelControllerOnSubmitResult(bool isValid)
        {
            _parentalPanelController.OnSubmitResult -= ParentalPanelControllerOnSubmitResult;
            _parentalPanelController.OnBackButtonPressed -= ParentalPanelControllerOnBackButtonPressed;

            UnlockInteraction();

            if (!isValid)
            {
                return;
            }

            _premiumPopupController.GoToPaymentScene();
        }

        private void CloseCustomCallback()
        {
            UnlockInteraction();
            _premiumPopupController.Hide();
        }

        /// <summary>
        /// Goes through the game controller's pickable system and camera, undoing LockInteraction.
        /// </summary>
        private void UnlockInteraction()
        {
            GameController.Instance.PickableSystem.Locked = false;
            GameController.Instance.CameraController.UnlockCamera();
        }

        private void LockInteraction()
        {
            GameController.Instance.PickableSystem.Locked = true;
            GameController.Instance.CameraController.LockCamera();
        }

        /// <summary>
        /// A building that shows the session arrow is not opened for editing: the pick is dropped
        /// and the session panel opens instead. Otherwise the tiles it may use start pulsing, the
        /// building is tinted by isAvailable and the selection UI opens.
        /// </summary>
        public void OnBuildingSelected(CBBuildingDefinition buildingDefinition, bool isAvailable)
        {
            if (!buildingDefinition.IsShowingArrow)
            {
                HighlightAffectedElements(buildingDefinition);
                buildingDefinition.Highlight(isAvailable);
                    
                _buildingSelectedUI.Open(buildingDefinition);
            }
            else
            {
                _pickableSystem.DeselectLastPickedObject(true);
                GameController.Instance.MapUI.SessionPanelController.Show();

            }
        }

        /// <summary>
        /// The highlighted set depends only on each tile's lock, occupancy and accepted building
        /// kinds, not on where the building stands; tiles already lit are cleared only in
        /// OnBuildingDeselected.
        /// </summary>
        public void OnBuildingMoved(CBBuildingDefinition buildingDefinition, bool isAvailable)
        {
            HighlightAffectedElements(buildingDefinition);
            buildingDefinition.Highlight(isAvailable);
        }

        /// <summary>
        /// Stops the shared highlight loop at the first non-null tile and clears its handle, so the
        /// next selection can start a fresh one. It then stops every tile's and the building's
        /// highlight and closes the selection UI.
        /// </summary>
        public void OnBuildingDeselected(CBBuildingDefinition buildingDefinition)
        {
            foreach (ElementMatrix element in _elementMatrix)
            {
                foreach (CBElementDefinition elementDefinition in element._elementRow)
                {
                    if (elementDefinition != null)
                    {
                        if (_highlightAffectedElementsCoroutine != null)
                        {
                            StopCoroutine(_highlightAffectedElementsCoroutine);
                            _highlightAffectedElementsCoroutine = null;
                        }

                        elementDefinition.StopHighlight();
                    }
                }
            }

            buildingDefinition.StopHighlight();
            _buildingSelectedUI.Close();
        }

        /// <summary>
        /// Scene lookups for the references; GameObject.Find matches only active objects with that
        /// name and returns null otherwise.
        /// </summary>
        public void FetchReferences()
        {
            _buildingCollection = FindObjectOfType<CBBuildingCollectionController>();
            _mapOverlayController = FindObjectOfType<CBMapOverlayController>();
            _sessionArrowInstance = GameObject.Find("SessionArrow");
            _buildingSelectedUI = FindObjectOfType<BuildingSelectedUIController>();
        }

        /// <summary>
        /// Copies the building's new position into its stored data, or adds it to the map if it is
        /// not listed yet; see StoreBuilding.
        /// </summary>
        public void OnBuildingPositionIsChanged(CBBuildingDefinition buildingDefinition)
        {
            StoreBuilding(buildingDefinition);
        }

        [Button]
        public void SaveCity()
        {
        }

        public void SaveCity(bool calledFromInspector = false)
        {
        }

        /// <summary>
        /// Creates the map serializer on first use and lets it load the city data. LoadCity then
        /// rebuilds tiles and buildings from the result. The session arrow comes last because it
        /// searches _buildings, which LoadCity fills through SetElements.
        /// </summary>
        public void LoadAndClearCity(GameRequestsController.CityRequests.CompleteCityData completeCityData, bool calledFromInspector = false)
        {
            if (_mapSerializer == null)
            {
                InitStructures();
            }

            _mapSerializer.LoadCity(completeCityData);

            LoadCity();

            LoadSessionArrow();
        }

        /// <summary>
        /// With a building found, it marks the building, shows the arrow over it and pans the
        /// camera there; with none, only the flag is cleared.
        /// </summary>
        public void LoadSessionArrow()
        {
            CBBuildingDefinition arrowAllowedBuilding = FindArrowAllowedBuilding();

            IsThereSessionArrow = arrowAllowedBuilding != null;

            if (IsThereSessionArrow)
            {
                ShowArrowAtBuilding(arrowAllowedBuilding);

                // Focusing camera on building that we just set
                GameController.Instance.CameraController.MoveTo(arrowAllowedBuilding.transform.position, 1f, 1f, null);
            }
        }

        /// <summary>
        /// NaughtyAttributes draws this as an inspector button. A plain ClearCity() call from code
        /// also binds to this overload rather than the optional-parameter one, so it takes the
        /// DestroyImmediate path; the runtime path needs ClearCity(false).
        /// </summary>
        [Button]
        public void ClearCity()
        {
            ClearCity(true);
        }

        /// <summary>
        /// Removes every child of this object, which parents the tile and building instances, then
        /// drops the grid and resets the serialized copy; _buildings and _mapBuildingsEntity are
        /// left as they are.
        /// </summary>
        public void ClearCity(bool calledFromInspector = false)
        {
            if (calledFromInspector)
            {
                var row = transform;

                // DestroyImmediate removes the child at once, so childCount falls and index 0
                // always names the next child; this path also works in edit mode, where Destroy is
                // not allowed.
                while (row.childCount != 0)
                {
                    DestroyImmediate(row.GetChild(0).gameObject);
                }
            }
            else
            {
                // Destroy takes effect at the end of the frame, so the children stay in place
                // while the loop enumerates them.
                foreach (Transform child in transform)
                {
                    Destroy(child.gameObject);
                }
            }

            _elementMatrix = null;
            _serializedElementsCollection = new CBElementDefinitionSerializedCollection();
        }

        /// <summary>
        /// Walks _buildings backwards because DestroyBuilding removes each entry from it; a forward
        /// index would skip every other building. Each building frees its own column and row in the
        /// collision map and is destroyed without using LastCorrectPosition, and a removal request
        /// is sent with its id.
        /// </summary>
        public void DestroyBuildings()
        {
            for (var iBuilding = _buildings.Count - 1; iBuilding >= 0; iBuilding--)
            {
                var building = _buildings[iBuilding];

                _pickableSystem.LeavePosition(building.PickableElement, new Vector2(building.Column, building.Row));

                DestroyBuilding(building, false);

                // The component still answers here because Unity's Destroy only takes effect at
                // the end of the frame.
                GameRequestsController.CityRequests.RemoveBuilding(building.SerializedData.id);
            }
        }

        /// <summary>
        /// Clears the collision floor and arrows of the current pick before removing the picked
        /// building; nothing happens when nothing is picked.
        /// </summary>
        public void DestroyLastPickedObject(bool leaveMapPosition = true)
        {
            if (_pickableSystem.LastPickedObject != null)
            {
                _pickableSystem.RemoveCollisionFloor();

                _pickableSystem.RemoveArrows();

                DestroyBuilding(_pickableSystem.LastPickedObject.Building, leaveMapPosition);
            }
        }

        /// <summary>
        /// Maps each coded sprite's key to its sprite; a duplicate key throws from Dictionary.Add.
        /// </summary>
        public static Dictionary<int, Sprite> CreateSpriteCollection(CBEditorDecoration decoration)
        {
            var spriteCollection = new Dictionary<int, Sprite>();

            foreach (CBEditorDecoration.CodificatedSprite spriteDefinition in decoration.SpriteDefinition)
            {
                spriteCollection.Add(spriteDefinition.Key, spriteDefinition.Value);
            }

            return spriteCollection;
        }

        /// <summary>
        /// Grid to world: x = 0.5·column, y = 0.25 − 0.25·row. For example, column 4, row 3 gives
        /// (2, −0.5); rows grow downward, and row 1 sits at y = 0.
        /// </summary>
        public static Vector3 CalculateWorldPosition(int column, int row)
        {
            return new Vector3(TILE_WIDTH * 0.5f * column, -(row * TILE_HEIGHT * 0.5f) + TILE_HEIGHT * 0.5f);
        }

        /// <summary>
        /// Inverse of CalculateWorldPosition: (2, −0.5) maps back to column 4, row 3. The result is
        /// not rounded, so points between tile centres give fractional coordinates.
        /// </summary>
        public static Vector3 CalculateIsometricPosition(Vector3 worldPosition)
        {
            return new Vector3(worldPosition.x / (TILE_WIDTH * 0.5f), (worldPosition.y - TILE_HEIGHT * 0.5f) / -(TILE_HEIGHT * 0.5f));
        }

        /// <summary>
        /// Snaps a world point to the centre of the diamond tile it lies in. x is rounded to the
        /// nearest 0.5; on a whole x the y grid is multiples of 0.5, and on a half x that grid is
        /// shifted by 0.25. The two candidates are that snapped point and its neighbour half a step
        /// toward the input. For example, (1.3, 0.7) snaps to (1.5, 0.75) with neighbour (1.0,
        /// 0.5), and ChooseCorrectCandidate returns (1.5, 0.75).
        /// </summary>
        private static Vector3 GetInscribedTileCenterPoint(Vector3 worldPosition)
        {
            float evenX = RoundToClosestSlot(worldPosition.x, 0.5f);
            float evenY;

            // True when evenX is a whole number; a half such as 1.5 gives 15 % 10 = 5.
            if (evenX * 10 % 10 == 0)
            {
                evenY = RoundToClosestSlot(worldPosition.y, 0.5f);
            }
            else
            {
                evenY = RoundToClosestSlot(worldPosition.y - 0.25f, 0.5f) + 0.25f;
            }

            float p1x = evenX;
            float p2x = worldPosition.x < evenX ? evenX - 0.5f : evenX + 0.5f;

            float p1y = evenY;
            float p2y = worldPosition.y < evenY ? evenY - 0.25f : evenY + 0.25f;

            Vector3 p1;
            Vector3 p2;

            // Orders the pair so that p holds the larger x.
            if (p1x > p2x)
            {
                p1 = new Vector3(p1x, p1y);
                p2 = new Vector3(p2x, p2y);
            }
            else
            {
                p2 = new Vector3(p1x, p1y);
                p1 = new Vector3(p2x, p2y);
            }

            return ChooseCorrectCandidate(p1, p2, worldPosition);
        }

        /// <summary>
        /// Splits the plane by the line through the midpoint of p and q with slope m, the negated
        /// p-to-q slope; for a 0.5 by 0.25 step that is the diamond edge the two tiles share.
        /// Points above the line get the higher candidate, others the lower. For example, p (1.5,
        /// 0.75) and q (1.0, 0.5) give m = −0.5 and midpoint (1.25, 0.625); at x 1.3 the line is at
        /// y 0.6, so y 0.7 picks p.
        /// </summary>
        private static Vector3 ChooseCorrectCandidate(Vector3 p, Vector3 q, Vector3 worldPosition)
        {
            Vector3 candidate;

            float m = -(p.y - q.y) / (p.x - q.x);

            var pQMidPoint = new Vector3((p.x + q.x) / 2, (p.y + q.y) / 2);

            if (worldPosition.y > m * (worldPosition.x - pQMidPoint.x) + pQMidPoint.y)
            {
                candidate = p.y > q.y ? p : q;
            }
            else
            {
                candidate = p.y > q.y ? q : p;
            }

            return candidate;
        }

        /// <summary>
        /// Rounds to the nearest multiple of slotSize: 1.3 with 0.5 gives RoundToInt(2.6) = 3, then
        /// 1.5. Mathf.RoundToInt sends exact halves to the even integer, so 0.25 gives 0, not 0.5.
        /// </summary>
        private static float RoundToClosestSlot(float value, float slotSize)
        {
            float multiplier = 1 / slotSize;

            return Mathf.RoundToInt(value * multiplier) / multiplier;
        }

        /// <summary>
        /// Passes every field of the raw definition, plus the raw string, to the tile's
        /// CBElementDefinition.Init; the prefab has to carry that component.
        /// </summary>
        public static CBElementDefinition InitializeElement(CBMapController mapController, GameObject tileInstance, CBRawElementDefinition editorElementDefinition, string rawElement)
        {
            CBElementDefinition tileComponent = tileInstance.GetComponent<CBElementDefinition>();

            tileComponent.Init(mapController, editorElementDefinition.BaseSprite, editorElementDefinition.IsBaseSpriteFlipped, editorElementDefinition.IsUnlockable, editorElementDefinition.UnlockLevel,
                editorElementDefinition.UnlockedSprite, editorElementDefinition.IsUnlockedSpriteFlipped, editorElementDefinition.HoldsNormalBuildings, editorElementDefinition.HoldsSpecialBuildings,
                editorElementDefinition.HoldsBeachBuildings, editorElementDefinition.Row, editorElementDefinition.Column, rawElement);

            return tileComponent;
        }

        /// <summary>
        /// When the type id is known, fills the building from its stored entity and the type's
        /// data; an unknown id leaves the component uninitialised but still returns it. A
        /// PolygonCollider2D is added in either case.
        /// </summary>
        public CBBuildingDefinition InitializeBuilding(GameObject tileInstance, CBBuildingEntity buildingDefinitionSerialized)
        {
            CBBuildingDefinition building = tileInstance.GetComponent<CBBuildingDefinition>();

            if (_buildingCollection.BuildingDataDictionary.TryGetValue(buildingDefinitionSerialized.buildingTypeId, out BuildingDataEntityExtended cloneBuildingData))
            {
                building.Init(this, buildingDefinitionSerialized, cloneBuildingData);
            }

            tileInstance.AddComponent<PolygonCollider2D>();

            return building;
        }

        /// <summary>
        /// Returns null and does nothing else when the type id is unknown. Otherwise it drops the
        /// current pick, places the building at position or near the screen centre, and hands it to
        /// the pickable system as the in-progress pick. The building is not written into the
        /// collision map or _buildings here; that happens only through StoreBuilding.
        /// </summary>
        public CBBuildingDefinition CreateBuilding(int buildingId, Vector2? position)
        {
            CBBuildingDefinition building = null;

            if (_buildingCollection.BuildingDataDictionary.TryGetValue(buildingId, out BuildingDataEntityExtended buildingData))
            {
                _pickableSystem.DeselectLastPickedObject(false);

                if (position == null)
                {
                    // The camera's viewport centre is turned into grid coordinates.
                    Vector3 isoMapPosition = CalculateIsometricPosition(Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f)));

                    // Shifts one column when column + row is exactly an even whole number, so (4,
                    // 2) becomes (5, 2) with an odd sum, the same parity GetElementAtPosition
                    // falls back to; a fractional sum leaves the point as it is.
                    bool outColumn = Math.Abs(isoMapPosition.x + isoMapPosition.y) % 2 == 0;

                    if (outColumn)
                    {
                        isoMapPosition = new Vector3(isoMapPosition.x + 1, isoMapPosition.y);
                    }

                    position = new Vector2(isoMapPosition.x, isoMapPosition.y);
                }

                // The casts truncate toward zero, so 4.7 becomes column 4; fillSpace is false, so
                // the footprint is not filled yet.
                building = InstantiateBuilding(new CBBuildingEntity
                {
                    buildingTypeId = buildingId, row = (int) position.Value.y, column = (int) position.Value.x,
                }, false);

                building.PickableElement.Init();

                _pickableSystem.PickInProgressBuilding(building.PickableElement);

                building.PickableElement.OnPointerClick();

                _pickableSystem.HasClickedGUIButton = true;
            }

            return building;
        }

        /// <summary>
        /// Removes the building from both lists, matching the entity by id; if no entity matches,
        /// Find returns null and Remove changes nothing. With leaveMapPosition the collision cells
        /// freed are those at the pickable system's LastCorrectPosition, not at the building's own
        /// column and row.
        /// </summary>
        public void DestroyBuilding(CBBuildingDefinition building, bool leaveMapPosition = true)
        {
            _buildings.Remove(building);

            CBBuildingEntity buildingEntity = _mapBuildingsEntity.buildingEntities.Find(x => x.id == building.SerializedData.id);

            _mapBuildingsEntity.buildingEntities.Remove(buildingEntity);

            if (leaveMapPosition)
            {
                _pickableSystem.LeavePosition(building.PickableElement, _pickableSystem.LastCorrectPosition);
            }

            Destroy(building.gameObject);
            _pickableSystem.RemoveCollisionFloor();

            OnBuildingDestroyed?.Invoke();
        }

        /// <summary>
        /// Uses the building's current column and row unless a tile is given.
        /// </summary>
        public bool IsBuildingAllowed(CBBuildingDefinition building, CBElementDefinition element = null)
        {
            return IsBuildingAllowed(building.BuildingData, building.Column, building.Row, element);
        }

        /// <summary>
        /// A tile accepts the building when the building's _zoneIds contain the tile's UnlockLevel
        /// and at least one kind is held on both sides: normal, special or beach. For example, a
        /// beach-only building passes on a tile holding normal and beach buildings if the zone
        /// matches. A null cell, given or looked up, gives false.
        /// </summary>
        public bool IsBuildingAllowed(BuildingDataEntityExtended buildingData, int column, int row, CBElementDefinition element = null)
        {
            if (element == null)
            {
                // Out-of-range coordinates are clamped by GetElementAtPosition rather than
                // returned as null.
                element = GetElementAtPosition(column, row);
            }

            if (element == null)
            {
                return false;
            }

            return buildingData._zoneIds.Contains(element.UnlockLevel) && ((element.HoldsNormalBuildings && buildingData._holdsNormalBuildings) ||
                                                                           (element.HoldsSpecialBuildings && buildingData._holdsSpecialBuildings) ||
                                                                           (element.HoldsBeachBuildings && buildingData._holdsBeachBuildings));
        }

        public void OnShopOpened()
        {
            _pickableSystem.DeselectLastPickedObject(false);
        }

        /// <summary>
        /// Float coordinates are truncated toward zero, x to column and y to row.
        /// </summary>
        public CBElementDefinition GetElementAtPosition(Vector2 position)
        {
            return GetElementAtPosition((int) position.x, (int) position.y);
        }

        /// <summary>
        /// Reads [row][column] directly; only IndexOutOfRangeException is handled, by clamping to
        /// the grid and logging an error.
        /// </summary>
        public CBElementDefinition GetElementAtPosition(int column, int row)
        {
            try
            {
                CBElementDefinition element = _elementMatrix[row]._elementRow[column];

                return element;
            }
            catch (IndexOutOfRangeException error)
            {
                // this is just to avoid crash by IndexOutOfBounds (should never be used)
                var iColumn = column;
                var iRow = row;

                // The row goes first. It is clamped to the last or the first row, and when row and
                // column then share parity the column moves by one: down after clamping to the
                // last row, up after clamping to row 0. For example, with 12 rows, column 5 at row
                // 20 becomes row 11, and since both are odd, column 4.
                if (iRow >= _elementMatrix.Length)
                {
                    iRow = _elementMatrix.Length - 1;

                    if (iRow % 2 == 0 && iColumn % 2 == 0)
                    {
                        iColumn--;
                    }
                    else if (iRow % 2 != 0 && iColumn % 2 != 0)
                    {
                        iColumn--;
                    }
                }
                else if (iRow < 0)
                {
                    iRow = 0;

                    if (iRow % 2 == 0 && iColumn % 2 == 0)
                    {
                        iColumn++;
                    }
                    else if (iRow % 2 != 0 && iColumn % 2 != 0)
                    {
                        iColumn++;
                    }
                }

                // The column is then clamped to that row's length with the same parity step, so
                // row 3, column 15 on a 10-cell row becomes 9, and because both are odd, 8.
                if (iColumn >= _elementMatrix[iRow]._elementRow.Length)
                {
                    iColumn = _elementMatrix[iRow]._elementRow.Length - 1;

                    if (iRow % 2 == 0 && iColumn % 2 == 0)
                    {
                        iColumn--;
                    }
                    else if (iRow % 2 != 0 && iColumn % 2 != 0)
                    {
                        iColumn--;
                    }
                }
                else if (iColumn < 0)
                {
                    iColumn = 0;

                    if (iRow % 2 == 0 && iColumn % 2 == 0)
                    {
                        iColumn++;
                    }
                    else if (iRow % 2 != 0 && iColumn % 2 != 0)
                    {
                        iColumn++;
                    }
                }

                Debug.LogError("out of range, approximating coordinates to closest possible. From column: " + column + " row: " + row + " to column: " + iColumn + " row: " + iRow + "\n" +
                               error.StackTrace);

                CBElementDefinition element = _elementMatrix[iRow]._elementRow[iColumn];

                return element;
            }
        }

        /// <summary>
        /// Toggles the picked building's horizontal flip and sends a move request at its unchanged
        /// column and row with the new flip state; nothing happens without a pick.
        /// </summary>
        public void FlipBuilding()
        {
            if (_pickableSystem.LastPickedObject != null)
            {
                CBBuildingDefinition building = _pickableSystem.LastPickedObject.Building;

                building.PickableElement.Renderer2D.flipX = !_pickableSystem.LastPickedObject.Building.PickableElement.Renderer2D.flipX;

                GameRequestsController.CityRequests.MoveBuilding(building.SerializedData.id, building.Column, building.Row, building.PickableElement.Renderer2D.flipX);
            }
        }

        /// <summary>
        /// Looks for a tile whose footprint of buildingData._baseSize is free in the collision map
        /// and that accepts the building; returns null when no tile qualifies.
        /// </summary>
        public CBElementDefinition FetchAvailableBuildingSlot(BuildingDataEntityExtended buildingData)
        {
            CBElementDefinition element = null;

            for (var iRow = 0; iRow < _elementMatrix.Length; iRow++)
            {
                CBElementDefinition[] elementRow = _elementMatrix[iRow]._elementRow;

                if (elementRow != null)
                {
                    _serializedElementsCollection._serializedElementsRows[iRow] = new CBElementDefinitionSerializedRow
                    {
                        _rowElements = new CBElementDefinitionSerialized[elementRow.Length]
                    };

                    for (var iColumn = 0; iColumn < _elementMatrix[iRow]._elementRow.Length; iColumn++)
                    {
                        CBElementDefinition element1 = elementRow[iColumn];

                        if (element1 != null)
                        {
                            // IsBuildingAllowed decides from the tile passed in, so the
                            // coordinates it also receives are not used for a lookup.
                            if (!_pickableSystem.CheckMapCollision(element1.Position, buildingData._baseSize) && IsBuildingAllowed(buildingData, iRow, iColumn, elementRow[iColumn]))
                            {
                                element = element1;
                                break;
                            }
                        }
                    }
                }
            }

            return element;
        }

        private void OnDestroy()
        {
        }

        private void InitStructures()
        {
            _mapSerializer = new CBMapSerializer(this);
        }

        /// <summary>
        /// Tiles are initialised before buildings, and the building collection before
        /// InstantiateBuilding, because InitializeBuilding looks types up in its
        /// BuildingDataDictionary. Each stored entity becomes a building that fills its footprint
        /// in the collision map. SetElements then stores the grid and the new list.
        /// </summary>
        private void LoadCity()
        {
            CreateSpriteCollection(GetComponent<CBEditorDecoration>());

            // Read before SetElements replaces _serializedElementsCollection with a new object.
            int totalRows = _serializedElementsCollection._rowCount;
            int totalColumns = _serializedElementsCollection._columnCount;

            foreach (ElementMatrix element in _elementMatrix)
            {
                foreach (CBElementDefinition elementDefinition in element._elementRow)
                {
                    elementDefinition?.Init(this);
                }
            }

            var buildings = new List<CBBuildingDefinition>(_mapBuildingsEntity.buildingEntities.Count);

            _buildingCollection.Init();

            foreach (CBBuildingEntity buildingDefinitionSerialized in _mapBuildingsEntity.buildingEntities)
            {
                CBBuildingDefinition building = InstantiateBuilding(buildingDefinitionSerialized);
                buildings.Add(building);
            }

            SetElements(_elementMatrix, buildings, totalRows, totalColumns);
        }

        /// <summary>
        /// Places a tile prefab under this object at its grid cell's world position and initialises
        /// it from the raw element string with the given sprite map.
        /// </summary>
        private CBElementDefinition InstantiateTile(CBElementDefinitionSerialized elementDefinitionSerialized, int row, int column, Dictionary<int, Sprite> spriteCollection)
        {
            GameObject tileInstance = Instantiate(_tilePrefab, transform);

            tileInstance.transform.position = CalculateWorldPosition(column, row);

            var editorElementDefinition = new CBRawElementDefinition(spriteCollection, elementDefinitionSerialized._rawElement, column, row);

            return InitializeElement(this, tileInstance, editorElementDefinition, elementDefinitionSerialized._rawElement);
        }

        /// <summary>
        /// Column and Row are set after InitializeBuilding, so they match the entity whatever Init
        /// did; CreateBuilding passes fillSpace false for a building still being placed.
        /// </summary>
        private CBBuildingDefinition InstantiateBuilding(CBBuildingEntity buildingDefinitionSerialized, bool fillSpace = true)
        {
            GameObject tileInstance = Instantiate(_buildingPrefab, transform);

            tileInstance.transform.position = CalculateWorldPosition(buildingDefinitionSerialized.column, buildingDefinitionSerialized.row);

            CBBuildingDefinition building = InitializeBuilding(tileInstance, buildingDefinitionSerialized);
            building.Column = buildingDefinitionSerialized.column;
            building.Row = buildingDefinitionSerialized.row;

            if (fillSpace)
            {
                _pickableSystem.FillPosition(building.PickableElement, new Vector2(building.Column, building.Row));
            }

            return building;
        }

        /// <summary>
        /// A building already listed (compared by reference) gets its current column and row copied
        /// into SerializedData. A new one is appended to _buildings and its SerializedData to the
        /// entity list, then OnNewBuildingPositioned fires.
        /// </summary>
        private void StoreBuilding(CBBuildingDefinition buildingDefinition)
        {
            if (_buildings.Contains(buildingDefinition))
            {
                buildingDefinition.SerializedData.column = buildingDefinition.Column;
                buildingDefinition.SerializedData.row = buildingDefinition.Row;
            }
            else
            {
                _buildings.Add(buildingDefinition);
                _mapBuildingsEntity.buildingEntities.Add(buildingDefinition.SerializedData);
                OnNewBuildingPositioned?.Invoke();
            }
        }

        /// <summary>
        /// A tile pulses only when it is unlocked, holds no building and accepts this building's
        /// kind and zone.
        /// </summary>
        private bool ShouldHighlightElement(CBBuildingDefinition buildingDefinition, CBElementDefinition elementDefinition)
        {
            return elementDefinition.IsUnlocked() && !elementDefinition.IsOccupiedByBuilding && IsBuildingAllowed(buildingDefinition, elementDefinition);
        }

        /// <summary>
        /// Endless ping-pong: elapsed time rises by deltaTime up to HIGHLIGHT_TIME, then falls back
        /// to 0, and each frame OnHighlightTick gets elapsed divided by 1 s. The first tick comes a
        /// frame after start. An overshoot such as 1.02 s still sends 1, because Mathf.Lerp clamps
        /// t, and elapsed is then pinned to the bound before turning.
        /// </summary>
        private IEnumerator HighlightOverTime()
        {
            var isGoingVisible = true;
            var elapsedTime = 0f;

            while (true)
            {
                yield return null;
                elapsedTime += isGoingVisible ? Time.deltaTime : -Time.deltaTime;
                var alphaToBeApplied = Mathf.Lerp(0f, 1f, elapsedTime / HIGHLIGHT_TIME);

                OnHighlightTick?.Invoke(alphaToBeApplied);

                if (elapsedTime >= HIGHLIGHT_TIME)
                {
                    elapsedTime = HIGHLIGHT_TIME;
                    isGoingVisible = false;
                }
                else if (elapsedTime <= 0)
                {
                    elapsedTime = 0;
                    isGoingVisible = true;
                }
            }
        }

        /// <summary>
        /// Starts the shared pulse loop only when at least one tile qualifies and no loop runs yet,
        /// then marks each qualifying tile; tiles already lit are left on.
        /// </summary>
        private void HighlightAffectedElements(CBBuildingDefinition buildingDefinition)
        {
            foreach (ElementMatrix element in _elementMatrix)
            {
                foreach (CBElementDefinition elementDefinition in element._elementRow)
                {
                    if (elementDefinition != null && ShouldHighlightElement(buildingDefinition, elementDefinition))
                    {
                        if (_highlightAffectedElementsCoroutine == null)
                        {
                            _highlightAffectedElementsCoroutine = StartCoroutine(HighlightOverTime());
                        }

                        elementDefinition.Highlight();
                    }
                }
            }
        }

        /// <summary>
        /// Without a premium subscription the arrow goes to the first building of type id 1, or to
        /// none. With one, it goes to a random building whose type's category is 1, 2 or 3; integer
        /// Random.Range excludes its upper bound, so any index from 0 to Count − 1 can come out.
        /// </summary>
        private CBBuildingDefinition FindArrowAllowedBuilding()
        {
            if (!AccountData.Subscription.IsPremium)
            {
                return _buildings.FirstOrDefault(x => x.BuildingTypeId == 1);
            }

            List<int> arrowAllowedCategories = new List<int>();

            arrowAllowedCategories.Add(1);
            arrowAllowedCategories.Add(2);
            arrowAllowedCategories.Add(3);

            List<CBBuildingDefinition> pickedBuildings = _buildings.FindAll(x => arrowAllowedCategories.Contains(GetBuildingTypeCategory(x.BuildingData._buildingTypeId)));
            
            // No match gives no arrow.
            if (pickedBuildings == null || pickedBuildings.Count == 0)
            {
                return null;
            }

            return pickedBuildings[UnityEngine.Random.Range(0, pickedBuildings.Count)];
        }

        /// <summary>
        /// Flags the building so OnBuildingSelected sends it to the session panel, tints it blue,
        /// moves the arrow object onto it and starts an arrow pulse loop; each call starts another
        /// loop.
        /// </summary>
        public void ShowArrowAtBuilding(CBBuildingDefinition selectedBuilding)
        {
            selectedBuilding.IsShowingArrow = true;

            selectedBuilding.HighlightBlue();

            _sessionArrowInstance.transform.position = selectedBuilding.transform.position;
            _sessionArrowInstance.SetActive(true);

            StartCoroutine(ArrowHighlightCoroutine());
        }

        /// <summary>
        /// Same ping-pong timing as HighlightOverTime, but the alpha sent through
        /// OnArrowHighlightTick peaks at 0.5; for example, elapsed 0.5 s gives 0.25.
        /// </summary>
        private IEnumerator ArrowHighlightCoroutine()
        {
            var isGoingVisible = true;
            var elapsedTime = 0f;
            float undersizedHighlightTime = 0.5f;

            while (true)
            {
                yield return null;
                elapsedTime += isGoingVisible ? Time.deltaTime : -Time.deltaTime;
                var alphaToBeApplied = Mathf.Lerp(0f, undersizedHighlightTime, elapsedTime / HIGHLIGHT_TIME);

                OnArrowHighlightTick?.Invoke(alphaToBeApplied);

                if (elapsedTime >= HIGHLIGHT_TIME)
                {
                    elapsedTime = HIGHLIGHT_TIME;
                    isGoingVisible = false;
                }
                else if (elapsedTime <= 0)
                {
                    elapsedTime = 0;
                    isGoingVisible = true;
                }
            }
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an unknown type id.
        /// </summary>
        private int GetBuildingTypeCategory(int buildingTypeId)
        {
            return _buildingCollection.BuildingDataDictionary[buildingTypeId]._categoryId;
        }

        /// <summary>
        /// Serializable copy of the grid, built by SetElements and emptied by ClearCity.
        /// </summary>
        [Serializable]
        public class CBElementDefinitionSerializedCollection
        {
            public int _rowCount;

            public int _columnCount;

            public CBElementDefinitionSerializedRow[] _serializedElementsRows;
        }

        /// <summary>
        /// One grid row, wrapped in a class because Unity's serializer does not handle nested
        /// arrays, so the jagged grid is stored as an array of these.
        /// </summary>
        [Serializable]
        public class ElementMatrix
        {
            public CBElementDefinition[] _elementRow;
        }
    }
}
