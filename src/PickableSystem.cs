/*
 * Lets the player select, drag and place buildings on an isometric grid, driven each frame by
 * mouse input in Update. A press raycasts the pickable layer for an element, and a release without
 * much movement selects it or deselects the previous one. Moving a selected draggable element
 * projects the pointer onto the z = 0 plane and snaps it to a grid cell. An occupancy grid in _map
 * records filled cells: non-shop selection and dragging vacate an element's cells, and placement
 * fills them again. Every move rechecks the grid and whether the map controller allows the
 * building. While an element is selected, a floor of cell sprites and four arrows are spawned
 * under it and removed on deselection.
 */
using System.Collections.Generic;
using UnityEngine;
using Core.Game.GameRequests;
using Core.CityBuilder;
using Core.Premium.Popup;
using Core.Premium;

public class PickableSystem : MonoBehaviour
{
    public delegate void VoidBoolDelegate (bool b);

    /// <summary>
    /// Raised with true when the focused element's spot is blocked or not allowed, and false when
    /// it could be placed there.
    /// </summary>
    public event VoidBoolDelegate OnCollisionStateIsChanged;

    /// <summary>
    /// Floor tile sprite while the spot is free; _incorrectCell is used while it is blocked or not
    /// allowed.
    /// </summary>
    [SerializeField]
    private Sprite _correctCell;
    [SerializeField]
    private Sprite _incorrectCell;

    [SerializeField]
    private SyvoTra.MobileTouchCamera _camera;
    [SerializeField]
    private CBMapController _mapController;
    [SerializeField]
    private AudioClip _pickBuildingAudio;
    [SerializeField]
    private AudioClip _placeBuildingAudio;
    [SerializeField]
    private PremiumPopupController _premiumPopupController;

    /// <summary>
    /// Element under the pointer for the current press, held from button-down to button-up. It
    /// differs from _lastPickedObject, which stays selected across presses.
    /// </summary>
    PickableElement _selectedObject;

    /// <summary>
    /// Set once a drag has vacated the element's last correct cells, so LeavePosition runs only
    /// once per drag; DeselectPickable clears it.
    /// </summary>
    private bool _pickableLeftPosition;
    /// <summary>
    /// Isometric position handled by the last drag update, so repeated updates that map to the same
    /// cell do nothing.
    /// </summary>
    private Vector3 _lastPickablePosition;
    /// <summary>
    /// Stays true until the pointer moves past the drag threshold from the press point; a release
    /// while still true is treated as a click.
    /// </summary>
    bool _isClick = true;
    /// <summary>
    /// Threshold on squared movement measured in screen fractions. On a 1000x1000 screen, an 8 px
    /// move gives 0.008² = 0.000064 and counts as a drag, while 7 px gives 0.000049 and is still a
    /// click.
    /// </summary>
    float _dragSqrMagnitude = 0.00005f;
    bool _lastCollisionState = true;
    /// <summary>
    /// True until the first drag update or FocusSelection has built the collision floor; reset on
    /// deselection.
    /// </summary>
    bool _firstPickableDrag = true;

    bool _keepFocus;
    /// <summary>
    /// Set from IsCreatingFromShop on selection. While true, releases over empty space don't
    /// deselect, clicks don't toggle selection, and pointer-up doesn't auto-place.
    /// </summary>
    public bool KeepFocus
    {
        get
        {
            return _keepFocus;
        }
        set
        {
            _keepFocus = value;
        }
    }

    /// <summary>
    /// When true, Update returns at once and all pointer input is ignored.
    /// </summary>
    public bool Locked
    {
        get;
        set;
    }

    /// <summary>
    /// Set from outside to stop the next empty-space release from deselecting; Update clears it
    /// when that release is handled.
    /// </summary>
    public bool HasClickedGUIButton
    {
        get;
        set;
    }

    private PickableElement _lastPickedObject;
    public PickableElement LastPickedObject
    {
        get
        {
            return _lastPickedObject;
        }
    }

    /// <summary>
    /// Isometric position where the selected element last sat legally. A z of -1 marks that it had
    /// none, and DeselectPickable then destroys the building instead of snapping it back.
    /// </summary>
    private Vector3 _lastCorrectPosition;
    public Vector3 LastCorrectPosition
    {
        get
        {
            return _lastCorrectPosition;
        }
        private set
        {
            _lastCorrectPosition = value;
        }
    }

    /// <summary>
    /// Order matters here: the grid is first built empty, the map controller then loads the city,
    /// and afterwards the cells of its unbuildable tiles' elements are marked filled. The arrow and
    /// collision-tile containers used later are created here too.
    /// </summary>
    public void Init(GameRequestsController.CityRequests.CompleteCityData completeCityData)
    {
        if(_camera == null)
        {
            _camera = FindObjectOfType<SyvoTra.MobileTouchCamera>();
        }
        _pickableLayer = LayerMask.GetMask(_pickableLayerName);

        _collisionUnits = new List<SpriteRenderer>();
        _activeArrows = new GameObject[4];

        GenerateMap(new PickableElement[0]);

        _mapController.LoadAndClearCity(completeCityData);

        foreach (PickableElement pickableElement in _mapController.UnBuildableTilesPickableElements)
        {
            FillPosition(pickableElement, new Vector2(pickableElement.IsometricElement.Column, pickableElement.IsometricElement.Row));
        }
    }

    /// <summary>
    /// Raises e to the ItemPlus layer so CheckCollision prefers it over overlapping hits. Clearing
    /// _firstPickableDrag keeps the first drag update from building a second floor.
    /// </summary>
    public void FocusSelection(PickableElement e)
    {
        SelectPickable(e);

        if (e.Renderer2D)
        {
            e.Renderer2D.sortingLayerName = "ItemPlus";
        }

        bool collisionState = CheckMapCollision(e) || !_mapController.IsBuildingAllowed(e.Building);
        _firstPickableDrag = false;

        _lastCollisionState = collisionState;
        GenerateCollisionFloor(e, _lastCollisionState);

        if (OnCollisionStateIsChanged != null)
            OnCollisionStateIsChanged(collisionState);
    }

    /// <summary>
    /// Casts through every 2D collider on the pickable layer under the screen point. The first hit
    /// is kept unless a later hit's SpriteRenderer is on ItemPlus, in which case the last such hit
    /// wins. With no hit, it returns null and a zero point.
    /// </summary>
    PickableElement CheckCollision(Vector2 mousePosition, out Vector3 intersectionPoint)
    {
        PickableElement pickableElement = null;

        Ray ray = Camera.main.ScreenPointToRay(mousePosition);
        intersectionPoint = Vector3.zero;

        RaycastHit2D[] hits = Physics2D.RaycastAll
        (
            ray.origin,
            ray.direction,
            Mathf.Infinity,
            _pickableLayer
        );

        RaycastHit2D? hit = null;

        if (hits != null)
        {
            foreach (RaycastHit2D currentHit in hits)
            {
                if (hit == null)
                {
                    hit = currentHit;
                }
                else
                {
                    GameObject hittedObject = currentHit.collider.gameObject;

                    if (hittedObject != null)
                    {
                        if (hittedObject.GetComponent<SpriteRenderer>().sortingLayerName == "ItemPlus")
                        {
                            hit = currentHit;
                        }
                    }
                }
            }
        }

        if (hit != null)
        {
            pickableElement = hit.Value.collider.gameObject.GetComponent<PickableElement>();
            intersectionPoint = hit.Value.point;
        }

        return pickableElement;
    }

    /// <summary>
    /// Builds one tile per footprint cell under a CollisionFloor child of e, only once until
    /// RemoveCollisionFloor clears the flag. Each row steps both coordinates down by one, and each
    /// column steps x up and y down. This is the same diagonal walk as FillPosition, so size (1,2)
    /// at (5,5) covers (5,5) and (6,4).
    /// </summary>
    void GenerateCollisionFloor(PickableElement e, bool collisionState)
    {
        if (_isFloorGenerated)
            return;

        _isFloorGenerated = true;

        ICBHasIsometricPosition building = e.IsometricElement;
        int rows = (int) e.Size.x;
        int columns = (int) e.Size.y;
        int x = (int) building.Position.x;
        int y = (int) building.Position.y;

        GameObject collisionFloor = new GameObject("CollisionFloor");
        collisionFloor.transform.SetParent(e.transform, false);

        // A collisionState of false means the spot is free, so the free-cell sprite is used.
        Sprite collisionUnit;
        if (collisionState == false)
        {
            collisionUnit = _correctCell;
        }
        else
        {
            collisionUnit = _incorrectCell;
        }

        int indexI = x;
        int indexJ = y;

        for (int i = 0; i < rows; i++)
        {
            int xIt = (indexI - i);
            int yIt = (indexJ - i);
            for (int j = 0; j < columns; j++)
            {
                GenerateCollisionFloorTile(collisionFloor, collisionUnit, xIt, yIt);
                xIt += 1;
                yIt -= 1;
            }
        }
    }

    /// <summary>
    /// Each tile is a PickableElement on the ItemsPriority layer, placed at isometric (x, y). It is
    /// parented afterwards, and SetParent's default keeps its world position. Its renderer is
    /// tracked so sprites can be swapped and RemoveCollisionFloor can find the floor object.
    /// </summary>
    void GenerateCollisionFloorTile(GameObject floor, Sprite unitSprite, int x, int y)
    {
        GameObject collisionUnit = new GameObject("CollisionUnit");
        PickableElement pElement = collisionUnit.AddComponent<PickableElement>();
        pElement.Init();

        SpriteRenderer collisionUnitRenderer = pElement.Renderer2D;
        collisionUnitRenderer.sortingLayerName = "ItemsPriority";
        collisionUnitRenderer.sprite = unitSprite;

        pElement.SetPosition(new Vector3(x, y, 0f), PickableElement.PositionType.Isometric, false);

        collisionUnit.transform.SetParent(floor.transform);

        _collisionUnits.Add(collisionUnitRenderer);
    }

    public void FetchReferences()
    {
        _camera = FindObjectOfType<SyvoTra.MobileTouchCamera>();
    }

    /// <summary>
    /// Notifies listeners first, then swaps the sprite on every tracked tile; tiles that were
    /// destroyed are skipped.
    /// </summary>
    void UpdateCollisionFloorState(bool collisionState)
    {
        if (OnCollisionStateIsChanged != null)
            OnCollisionStateIsChanged(collisionState);

        _lastCollisionState = collisionState;
        Sprite unitSprite;

        if (!_lastCollisionState)
        {
            unitSprite = _correctCell;
        }
        else
        {
            unitSprite = _incorrectCell;
        }

        if (_collisionUnits != null)
        {
            foreach (SpriteRenderer collisionUnit in _collisionUnits)
            {
                if (collisionUnit != null)
                {
                    collisionUnit.sprite = unitSprite;
                }
            }
        }
    }

    /// <summary>
    /// The z = 0 plane facing -z; all drag positions are projected onto it.
    /// </summary>
    Plane _referencePlane = new Plane(Vector3.back, Vector3.zero);
    /// <summary>
    /// Vector from the drag point to the element's position at press time. It is subtracted while
    /// dragging so the element keeps its grip point and doesn't jump to the pointer.
    /// </summary>
    Vector3 _pickableOffset;
    /// <summary>
    /// Gap between the collider hit point and the element's projection on the plane; it is added to
    /// each drag ray's origin.
    /// </summary>
    Vector3 _intersectionOffset;
    int _pickableLayer;

    Vector3 _lastTouch;
    Vector3 _firstTouch;

    bool _isPicking;

    /// <summary>
    /// Renderers of the current floor's tiles; the first one's parent is the floor object.
    /// </summary>
    List<SpriteRenderer> _collisionUnits;

    Map _map;

    private int _collisionBorder = 1;

    bool _isFloorGenerated;

    public const bool IS_ISOMETRIC = true;
    [SerializeField]
    private string _pickableLayerName;

    /// <summary>
    /// Scans x from 15 to SizeX-16 and y from 2 to SizeY-3, collecting every spot the map accepts
    /// for the footprint. It returns one at random, or (-1,-1) when none fits; with SizeX 50, x
    /// runs from 15 to 34.
    /// </summary>
    public Vector2 GetEmptyRandomPosition(PickableElement e)
    {
        Vector2 emptyPosition = new Vector2(-1, -1);
        List<Vector2> allPossiblePositions = new List<Vector2>();

        for (int x = 15; x < Map.SizeX - 15; x++)
        {
            for (int y = 2; y < Map.SizeY - 2; y++)
            {
                if (_map.IsLocationPosible(x, y, e.Size.x, e.Size.y))
                {
                    allPossiblePositions.Add(new Vector2(x, y));
                }
            }
        }
        if (allPossiblePositions.Count == 0)
        {
            return emptyPosition;
        }

        int randomPos = Random.Range(0, allPossiblePositions.Count);

        return allPossiblePositions[randomPos];
    }

    /// <summary>
    /// True when the map rejects e's footprint at its current isometric position; z is dropped by
    /// the Vector2 conversion.
    /// </summary>
    public bool CheckMapCollision(PickableElement e)
    {
        Vector3 position = e.IsometricElement.Position;
        return CheckMapCollision(position, e.Size);
    }

    public bool CheckMapCollision(Vector2 position, Vector2 size)
    {
        return !_map.IsLocationPosible(position.x, position.y, size.x, size.y);
    }

    /// <summary>
    /// Records the two offsets used by drag updates. _intersectionOffset must be set first, because
    /// GetDragIntersectionPoint adds it to the ray origin. A ray along +z from the element only
    /// meets the plane when the element's z is negative or zero; otherwise the element's position
    /// is used as its projection.
    /// </summary>
    public void OnPickableTouchDown(Vector3 touchPosition, Vector3 intersectionPoint)
    {
        Ray ray = new Ray(_selectedObject.transform.position, -_referencePlane.normal);

        float dist = 0f;
        bool willIntersect = _referencePlane.Raycast(ray, out dist);

        Vector3 planeIntersection = Vector3.zero;
        if (willIntersect)
        {
            planeIntersection = ray.GetPoint(dist);
        }
        else
        {
            planeIntersection = _selectedObject.transform.position;
        }

        _intersectionOffset = intersectionPoint - planeIntersection;

        Vector3 dragIntersection = Vector3.zero;
        GetDragIntersectionPoint(touchPosition, out dragIntersection, false);
        _pickableOffset = dragIntersection - _selectedObject.transform.position;

        _lastPickablePosition = _selectedObject.IsometricElement.Position;

        FocusSelection(_selectedObject);
    }

    /// <summary>
    /// Marks each item's Column..Column+w-1 by Row..Row+h-1 rectangle as 1 and drops cells outside
    /// the map. A null array yields a default Map. Column 3, row 4 with size (2,3) fills x 3..4 and
    /// y 4..6, six cells. This is an axis-aligned rectangle, not the diagonal walk used by
    /// FillPosition.
    /// </summary>
    public void GenerateMap(PickableElement[] items)
    {
        if (items != null)
        {
            int mapSizeW = Map.SizeX;
            int mapSizeH = Map.SizeY;

            int[,] initCollisions = new int[mapSizeW, mapSizeH];

            for (int i = 0; i < mapSizeH; i++)
            {
                for (int j = 0; j < mapSizeW; j++)
                {
                    initCollisions[j, i] = 0;
                }
            }

            foreach (PickableElement e in items)
            {
                int row = e.IsometricElement.Row;
                int column = e.IsometricElement.Column;
                int h = (int)e.Size.y;
                int w = (int)e.Size.x;

                //Fill Collisions map
                int column1 = column;
                int row1 = row;

                int column2 = column + w - 1;
                int row2 = row + h - 1;

                for (int y = row1; y <= row2; y++)
                {
                    for (int x = column1; x <= column2; x++)
                    {
                        if (y < mapSizeH && y >=0 && x < mapSizeW && x >= 0)
                        {
                            initCollisions[x, y] = 1;
                        }
                    }
                }
            }
            _map = new Map(initCollisions);
        } else
        {
            _map = new Map();
        }
    }

    /// <summary>
    /// Writes 0 along the diagonal footprint walk into the array returned by _map.MapCollisions.
    /// Position (5,5) with size (2,2) clears (5,5), (6,4), (4,4) and (5,3). Writes are not
    /// range-checked, so every cell of the walk must lie inside that array.
    /// </summary>
    public void LeavePosition(PickableElement e, Vector2 position)
    {
        int[,] matrixCollider = _map.MapCollisions;

        int column1 = (int)position.x;
        int row1 = (int)position.y;

        for (int j = 0; j < e.Size.x; j++)
        {
            int xIt = (column1 - j);
            int yIt = (row1 - j);
            for (int i = 0; i < e.Size.y; i++)
            {
                matrixCollider[xIt, yIt] = 0;
                xIt += 1;
                yIt -= 1;
            }
        }

        if (e.Building != null)
        {
            Debug.Log(e.Building.BuildingData._buildingTypeId + " LEFT position");
        }
    }

    /// <summary>
    /// Same walk as LeavePosition but writes 1; it does nothing while _map is null.
    /// </summary>
    public void FillPosition(PickableElement e, Vector2 position)
    {
        if (_map != null)
        {
            int[,] matrixCollider = _map.MapCollisions;

            int column1 = (int)position.x;
            int row1 = (int)position.y;

            for (int j = 0; j < e.Size.x; j++)
            {
                int xIt = (column1 - j);
                int yIt = (row1 - j);
                for (int i = 0; i < e.Size.y; i++)
                {
                    matrixCollider[xIt, yIt] = 1;
                    xIt += 1;
                    yIt -= 1;
                }
            }

            if (e.Building != null)
            {
                Debug.Log(e.Building.BuildingData._buildingTypeId + " FILLED position");
            }
        }
    }
    /// <summary>
    /// Projects a screen point onto the reference plane, shifted by _intersectionOffset unless
    /// ignoreOffset is set. It returns false and a zero point when the ray is parallel to the plane
    /// or points away from it.
    /// </summary>
    bool GetDragIntersectionPoint(Vector3 touchPosition, out Vector3 intersectionPoint, bool ignoreOffset = false)
    {
        Ray ray = Camera.main.ScreenPointToRay(touchPosition);
        if (!ignoreOffset)
        {
            ray.origin += _intersectionOffset;
        }

        float dist = 0f;
        intersectionPoint = Vector3.zero;

        bool willIntersect = _referencePlane.Raycast(ray, out dist);

        if (willIntersect)
        {
            intersectionPoint = ray.GetPoint(dist);
        }

        return willIntersect;
    }

    /// <summary>
    /// Four slots, created in Init. Both DrawArrows and RemoveArrows test only slot 0 to decide
    /// whether the arrows exist.
    /// </summary>
    GameObject[] _activeArrows;

    [SerializeField]
    Sprite[] _arrowImages;
    [SerializeField]
    Sprite[] _arrowOutlineImages;
    [SerializeField]
    Color _arrowsColorTint;

    const string ARROWS_SORTING_LAYER_NAME = "Arrows";

    /// <summary>
    /// Destroys all four arrows and nulls the slots so DrawArrows can build them again.
    /// </summary>
    public void RemoveArrows()
    {
        if (_activeArrows[0] != null)
        {
            for (int i = 0; i < _activeArrows.Length; i++)
            {
                Destroy(_activeArrows[i]);
                _activeArrows[i] = null;
            }
        }
    }

    /// <summary>
    /// Builds four arrows as children of e, each with a tinted fill at order 1 and an outline child
    /// at order 0 on the Arrows layer. Slot i uses _arrowImages[i] and _arrowOutlineImages[i], so
    /// both arrays need four entries. At position (10,10) with size (2,2), the corners are top
    /// (8,6), left (12,6), bottom (12,11) and right (8,11).
    /// </summary>
    void DrawArrows(PickableElement e)
    {
        if (_activeArrows != null && _activeArrows[0] != null)
            return;

        Vector3 buildingPos = e.IsometricElement.Position;

        Vector3 topVertextPos = new Vector3(buildingPos.x - e.Size.x, buildingPos.y - (e.Size.y * 2));
        Vector3 leftVertextPos = new Vector3(buildingPos.x + e.Size.x, buildingPos.y - (e.Size.y * 2));
        Vector3 bottomVertextPos = new Vector3(buildingPos.x + e.Size.x, buildingPos.y + 1);
        Vector3 rightVertextPos = new Vector3(buildingPos.x - e.Size.x, buildingPos.y + 1);

        for (int i = 0; i < 4; i++)
        {
            //Create Arrow
            _activeArrows[i] = new GameObject();
            _activeArrows[i].transform.SetParent(e.transform, false);
            PickableElement pElement = _activeArrows[i].AddComponent<PickableElement>();
            pElement.Init();

            SpriteRenderer arrowImageRenderer = pElement.Renderer2D;
            arrowImageRenderer.color = _arrowsColorTint;

            GameObject arrowOutlineContainer = new GameObject();
            arrowOutlineContainer.transform.SetParent(_activeArrows[i].transform, false);
            SpriteRenderer arrowOutlineRenderer = arrowOutlineContainer.AddComponent<SpriteRenderer>();
            arrowOutlineRenderer.sprite = _arrowOutlineImages[i];
            arrowOutlineRenderer.sortingLayerName = ARROWS_SORTING_LAYER_NAME;
            arrowOutlineRenderer.sortingOrder = 0;
            // Slots 0 and 1 are mirrored with flipX; slots 2 and 3 use the sprites as drawn.
            if (i == 0)
            {
                _activeArrows[i].name = "TopArrow";

                pElement.SetPosition(leftVertextPos, PickableElement.PositionType.Isometric, false);

                arrowImageRenderer.flipX = true;
                arrowOutlineRenderer.flipX = true;
            }
            else if (i == 1)
            {
                _activeArrows[i].name = "RightArrow";

                pElement.SetPosition(bottomVertextPos, PickableElement.PositionType.Isometric, false);

                arrowImageRenderer.flipX = true;
                arrowOutlineRenderer.flipX = true;
            }
            else if (i == 2)
            {
                _activeArrows[i].name = "BackArrow";

                pElement.SetPosition(rightVertextPos, PickableElement.PositionType.Isometric, false);
            }
            else if (i == 3)
            {
                _activeArrows[i].name = "LeftArrow";

                pElement.SetPosition(topVertextPos, PickableElement.PositionType.Isometric, false);
            }

            arrowImageRenderer.sortingLayerName = ARROWS_SORTING_LAYER_NAME;
            arrowImageRenderer.sortingOrder = 1;
            arrowImageRenderer.sprite = _arrowImages[i];
        }
    }

    /// <summary>
    /// If e is blocked or not allowed where it stands, it snaps back to _lastCorrectPosition and is
    /// refilled there, or is marked for destruction when that position has z = -1. Otherwise it
    /// keeps its spot, and with automaticFill its cells are filled, its building updated and the
    /// move sent. Selection state is then reset and, for draggable elements, arrows and floor are
    /// removed.
    /// </summary>
    void DeselectPickable(PickableElement e, bool automaticFill = true, bool checkPositionChanged = true)
    {
        Vector3 positionToFill = _lastCorrectPosition;

        if (_pickableLeftPosition != false)
        {
            _pickableLeftPosition = false;
        }

        bool destroyPickable = false;

        if (CheckMapCollision(e) || !_mapController.IsBuildingAllowed(e.Building))
        {
            // z = -1 is the marker SelectPickable sets when the element had no legal spot to
            // return to.
            if(_lastCorrectPosition.z == -1)
            {
                destroyPickable = true;
            } else
            {
                e.Building.Column = (int)_lastCorrectPosition.x;
                e.Building.Row = (int)_lastCorrectPosition.y;

                e.SetPosition(_lastCorrectPosition, PickableElement.PositionType.Isometric, false);

                positionToFill = e.Building.Position;
                FillPosition(e, positionToFill);

                SoundManager.Instance.PlaySoundEffect(_placeBuildingAudio, 1f, true);
            }

        }
        else
        {
            positionToFill = e.IsometricElement.Position;
            
            // With automaticFill false, the cells are not filled and no move is sent, but
            // OnPlacePositionIsChanged still runs.
            if (automaticFill)
            {
                FillPosition(e, positionToFill);
                
                e.Building.Column = (int)positionToFill.x;
                e.Building.Row = (int)positionToFill.y;

                GameRequestsController.CityRequests.MoveBuilding(e.Building.SerializedData.id, e.Building.Column, e.Building.Row, e.Building.PickableElement.Renderer2D.flipX);

                SoundManager.Instance.PlaySoundEffect(_placeBuildingAudio, 1f, true);
            }

            e.OnPlacePositionIsChanged();
        }

        e.OnPickableDeselected();
        _lastPickedObject = null;
        _isPicking = false;

        _firstPickableDrag = true;

        if (e.IsDraggable)
        {
            RemoveArrows();
            RemoveCollisionFloor();
        }

        e.Renderer2D.sortingLayerName = "Items";

        // Destruction comes last, so e is used for the cleanup above before its building is
        // destroyed.
        if (destroyPickable)
            _mapController.DestroyBuilding(e.Building, true);
    }

    /// <summary>
    /// Reselecting the current element does nothing. Shop-created elements keep focus and get
    /// confirm prompts. Other elements vacate their cells first, so the collision check below sees
    /// the map without their own cells.
    /// </summary>
    public void SelectPickable(PickableElement e)
    {
        if (_lastPickedObject == e)
        {
            return;
        }

        // If Last Picked Object is active, we save the last correct position
        _lastPickedObject = e;

        KeepFocus = e.IsCreatingFromShop;

        if(KeepFocus)
        {
            _firstPickableDrag = false;
            e.Building.CreateConfirmPrompts();

        } else
        {
            LeavePosition(e, e.IsometricElement.Position);
            SoundManager.Instance.PlaySoundEffect(_pickBuildingAudio, 1f, true);
        }

        bool collisionChecked = CheckMapCollision(e);

        bool buildingCreatedInRightPosition = _mapController.IsBuildingAllowed(e.Building);

        bool collisionState = !collisionChecked && buildingCreatedInRightPosition;

        // The current spot becomes the fallback for DeselectPickable only when it is legal;
        // otherwise the z = -1 marker records that there is none.
        if (collisionState)
        {
            _lastCorrectPosition = e.IsometricElement.Position;
        }
        else
        {
            _lastCorrectPosition = new Vector3(-1, -1, -1);
        }

        e.Renderer2D.sortingLayerName = "ItemsPriority";

        if (e.IsDraggable)
        {
            DrawArrows(e);
        }

        e.OnPickableSelected(collisionState);

        // Enables drag updates in Update for this element.
        if (e.IsDraggable)
            _isPicking = true;
    }

    /// <summary>
    /// Converts the offset-adjusted plane point to an isometric cell. The element moves only when
    /// that cell differs from the last one handled, lies inside the map and has a non-null
    /// MapElementMatrix entry. Each move recomputes the collision state: the floor is built on the
    /// first move, and sprites are swapped only when the state flips. Any exception inside the try
    /// is logged and that move is dropped.
    /// </summary>
    void OnPickableDragUpdate(Vector3 touchPosition)
    {
        Vector3 pos = Vector3.zero;

        if (GetDragIntersectionPoint(touchPosition, out pos))
        {
            // Tells the camera an object drag is under way, once per drag.
            if (!_camera.IsDraggingObject)
            {
                _camera.OnDragSceneObject();
            }

            Vector3 targetPos = pos - _pickableOffset;

            Vector3 firstPos = new Vector3(_selectedObject.IsometricElement.Column, _selectedObject.IsometricElement.Row);
            // Checks the element's current cell, not the target cell.
            bool inside = _map.IsInsideMap((int)firstPos.x, (int)firstPos.y);

            if (inside)
            {
                Vector3 currentPosition = CBMapController.CalculateIsometricPosition(targetPos);


                int targetX, targetY;

                targetX = (int) currentPosition.x;
                targetY = (int)currentPosition.y;
                
                try
                {
                    // && short-circuits, so MapElementMatrix is indexed only after IsInsideMap
                    // passes.
                    if (currentPosition != _lastPickablePosition &&
                        _map.IsInsideMap(targetX, targetY) &&
                        _mapController.MapElementMatrix[targetX]._elementRow[targetY] != null
                    )
                    {
                        _selectedObject.SetPosition(targetPos, PickableElement.PositionType.World, true);

                        // Vacates the recorded legal cells once per drag, only for positioned
                        // elements and only when a legal spot was recorded.
                        if (!_pickableLeftPosition)
                        {
                            if(_selectedObject.IsPositioned)
                            {
                                _pickableLeftPosition = true;
                                if (_lastCorrectPosition.z != -1)
                                {
                                    LeavePosition(_selectedObject, _lastCorrectPosition);
                                }
                            }
                        }

                        bool collisionChecked = CheckMapCollision(_selectedObject);

                        bool border = _mapController.IsBuildingAllowed(_selectedObject.Building);

                        bool collisionState = collisionChecked || !border;

                        if (_firstPickableDrag)
                        {
                            if (_selectedObject.Renderer2D)
                            {
                                _selectedObject.Renderer2D.sortingLayerName = "ItemPlus";
                            }

                            GenerateCollisionFloor(_selectedObject, collisionState);

                            if (OnCollisionStateIsChanged != null)
                                OnCollisionStateIsChanged(collisionState);

                            _firstPickableDrag = false;
                        }
                        else
                        {
                            // Here we check if we changed the status, in the first pick we don't need to set since we already set previously.
                            if (collisionState != _lastCollisionState)
                            {
                                UpdateCollisionFloorState(collisionState);
                            }
                        }
                        _lastCollisionState = collisionState;

                        // Stores the cell so later updates that map to it are skipped.
                        _lastPickablePosition = currentPosition;

                        // Passes true when the new spot is free and allowed.
                        _selectedObject.OnPickableMoved(!collisionState);

                        //The pickable element has moved
                    }
                } catch (System.Exception e)
                {
                    Debug.Log("out of bounds due to X/Y mismatch");
                }
            }
            else
            {
                Debug.Log("Is outside bounds");
            }
        }
    }

    /// <summary>
    /// Flagging the element as shop-created makes SelectPickable keep focus and show confirm
    /// prompts instead of vacating cells.
    /// </summary>
    public void PickInProgressBuilding(PickableElement pickableElement)
    {
        pickableElement.IsCreatingFromShop = true;
        SelectPickable(pickableElement);
    }

    /// <summary>
    /// Always clears the built flag. The floor object is found as the parent of the first tracked
    /// tile. It is deactivated before Destroy so it disappears at once, since Destroy takes effect
    /// at the end of the frame.
    /// </summary>
    public void RemoveCollisionFloor()
    {
        _isFloorGenerated = false;
        if (_collisionUnits != null && _collisionUnits.Count > 0 && _collisionUnits[0] != null)
        {
            var floorGO = _collisionUnits[0].transform.parent.gameObject;
            _collisionUnits.Clear();
            floorGO.SetActive(false);
            Destroy(floorGO);
        }
    }

    /// <summary>
    /// Deselects the picked element with defaults, so a legal spot is filled and the move is sent.
    /// </summary>
    public void UnFocusSelection()
    {
        DeselectPickable(_lastPickedObject);
    }

    /// <summary>
    /// Defaults to not filling or sending the move, and clears KeepFocus even when nothing is
    /// selected.
    /// </summary>
    public void UnFocus(bool automaticFill = false)
    {
        if (_lastPickedObject != null)
        {
            DeselectPickable(_lastPickedObject, automaticFill);
        }
        KeepFocus = false;
    }

    /// <summary>
    /// Auto-places on release only after the floor was built for this selection, focus is not kept,
    /// and the spot is free and allowed; otherwise the element stays selected.
    /// </summary>
    void OnPickablePointerUp(PickableElement e)
    {
        if (!_firstPickableDrag
            && !KeepFocus
            && !CheckMapCollision(e)
            && _mapController.IsBuildingAllowed(e.Building))
        {
            DeselectPickable(e);
        }
    }

    /// <summary>
    /// Premium accounts may handle every element; other accounts may handle only building type id
    /// 1.
    /// </summary>
    private bool CanClickOnElement()
    {
        if(Core.Game.Data.AccountData.Subscription.IsPremium ||
           _selectedObject.Building.BuildingTypeId == 1)
        {
            return true;
        }
        return false;
    }
     
    /// <summary>
    /// With no current press, a button-down raycasts for an element, and a release over empty space
    /// deselects the picked one. With a current press, moving while held drags, and the release
    /// decides between click and drag.
    /// </summary>
    public void Update()
    {
        if (Locked)
        {
            return;
        }

        if (_selectedObject)
        {
            // Runs only while the button is held and the pointer has moved since the last handled
            // frame.
            if (Input.GetMouseButton(0) && _lastTouch != Input.mousePosition)
            {
                if (CanClickOnElement())
                {
                    _selectedObject.OnPointerDrag();
                }
                else
                {
                    // Drops the press; the following release then goes through the empty-space
                    // branch.
                    _selectedObject = null;
                    return;
                }

                // Only the already-picked element is dragged; an unselected element must first be
                // clicked.
                if (_isPicking && _selectedObject == _lastPickedObject)
                {
                    OnPickableDragUpdate(Input.mousePosition);
                }

                if (_isClick)
                {
                    // Movement is divided by screen size, so the threshold does not depend on
                    // resolution.
                    Vector3 d = Input.mousePosition - _firstTouch;
                    d.x /= Screen.width;
                    d.y /= Screen.height;

                    if (d.sqrMagnitude > _dragSqrMagnitude)
                        _isClick = false;
                }

                _lastTouch = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // Clicking another element deselects the picked one and selects the new one.
                // Clicking the picked element again deselects it. While KeepFocus is set, neither
                // happens.
                if (_isClick)
                {
                    bool deselectLast = true;

                    if (_lastPickedObject != null)
                    {
                        if (_lastPickedObject != _selectedObject && !KeepFocus)
                        {
                            DeselectPickable(_lastPickedObject);
                        }
                        else
                        {
                            deselectLast = false;
                        }
                    }

                    if (deselectLast)
                    {
                        if (CanClickOnElement())
                        {
                            SelectPickable(_selectedObject);
                        }
                    }
                    else
                    {
                        if (!KeepFocus)
                        {
                            DeselectPickable(_selectedObject);
                        }
                    }

                    _selectedObject.OnPointerClick();
                }

                // Resets click detection for the next press.
                _isClick = true;

                // A permitted element gets OnPointerUp and may be auto-placed; otherwise the
                // premium popup is shown. If the click above deselected it, _lastPickedObject is
                // already null here.
                if (CanClickOnElement())
                {
                    _selectedObject.OnPointerUp();
                    if (_lastPickedObject != null && _lastPickedObject == _selectedObject)
                    {
                        OnPickablePointerUp(_lastPickedObject);
                    }
                }
                else
                {
                    _selectedObject.ShowPremiumPopup();
                }
                _selectedObject = null;
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0))
            {
                //this is for click positioning not making the focus on the selected object breach out
                Vector3 tmp = Vector3.zero;
                // The hit point is passed to OnPickableTouchDown to set the drag offsets.
                _selectedObject = CheckCollision(Input.mousePosition, out tmp);

                if (_selectedObject)
                {
                    if (_selectedObject != _lastPickedObject)
                        _selectedObject.OnPointerDown();

                    if (_selectedObject.IsDraggable)
                    {
                        if (_isPicking && _selectedObject == _lastPickedObject)
                        {
                            OnPickableTouchDown(Input.mousePosition, tmp);
                        }
                    }
                }

                // Both are set to the press point, so click distance and per-frame movement start
                // from here.
                _lastTouch = _firstTouch = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0) && _lastPickedObject != null && !KeepFocus)
            {
                if (!HasClickedGUIButton)
                {
                    DeselectLastPickedObject(false);
                }

                HasClickedGUIButton = false;
            }
        }
    }

    /// <summary>
    /// Clearing IsCreatingFromShop keeps a later SelectPickable of this element from keeping focus.
    /// The element is then deselected with automatic fill.
    /// </summary>
    public void DeselectLastPickedObject(bool checkPositionChanged = true)
    {
        if (_lastPickedObject != null)
        {
            _lastPickedObject.IsCreatingFromShop = false;
        }

        if (_lastPickedObject != null)
            DeselectPickable(_lastPickedObject, true, checkPositionChanged);
    }

    public void SetMapController(CBMapController mapController)
    {
        _mapController = mapController;
    }
}
