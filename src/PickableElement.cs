/*
 * Component for a city sprite the player can pick and drag. It exposes pointer hooks and selection
 * and move notifiers, raises events carrying an availability flag, and offers virtual hooks for
 * subclasses. It swaps materials for highlight feedback, resets alpha on pointer up, and places
 * itself from either grid cells or world points, writing the cell back into its building
 * definition. On Start it greys out and premium-locks buildings when the account is not premium.
 * References are found in Awake and again in Init.
 */
using System;
using Core.CityBuilder;
using Core.Game.Data;
using UnityEngine;

/// <summary>
/// Guarantees a SpriteRenderer on the object so FindReferences can always fetch one.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class PickableElement : MonoBehaviour
{
    public enum PositionType
    {
        Isometric = 0,
        World = 1,
    }

    /// <summary>
    /// These Actions receive the availability flag passed to OnPickableSelected and
    /// OnPickableMoved.
    /// </summary>
    public Action<bool> OnSelected;
    public Action<bool> OnMoved;
    
    [SerializeField] SpriteRenderer _spriteRenderer;


    [SerializeField] Material _defaultMaterial;
    [SerializeField] Material _greenHighlightMaterial;
    [SerializeField] Material _redHighlightMaterial;
    [SerializeField] Material _blueHighlightMaterial;

    [SerializeField] CBBuildingDefinition _building;
    [SerializeField] Animator _animator;
    /// <summary>
    /// FindReferences fills this from an element definition first, then from a building definition.
    /// </summary>
    ICBHasIsometricPosition _isometricElement;

    public event Definitions.General.VoidDelegate OnDeselected;
    public event Definitions.General.VoidDelegate OnPlaceChanged;

    protected bool _isDraggable = true;

    protected bool _isPositioned = true;
    public bool IsPositioned
    {
        get { return _isPositioned; }
        set { _isPositioned = value; }
    }

    public bool IsDraggable
    {
        get { return _isDraggable; }
        set
        {
            // The hook runs only when the value really changes, so setting the same value twice
            // calls it once.
            bool change = value != IsDraggable;
            _isDraggable = value;

            if (change)
                OnIsDragableChanged();
        }
    }

    protected bool _isLocked = false;

    public bool IsLocked
    {
        get { return _isLocked; }
        set { _isLocked = value; }
    }

    public SpriteRenderer Renderer2D
    {
        get { return _spriteRenderer; }
        set { _spriteRenderer = value; }
    }

    public ICBHasIsometricPosition IsometricElement
    {
        get { return _isometricElement; }
        set { _isometricElement = value; }
    }

    public CBBuildingDefinition Building { get { return _building; } }


    [SerializeField] Vector2 _size;

    public Vector2 Size
    {
        get { return _size; }
        set { _size = value; }
    }

    [SerializeField] int _pickableBorderMargin;

    public bool IsCreatingFromShop { get; set; }


    protected virtual void OnIsDragableChanged()
    {
    }

    public virtual void OnPointerClick()
    {
    }

    public virtual void OnPointerDown()
    {
        Debug.Log("Pointer down");
        // The state is named by its hash; with no animator the press is only logged.
        if (_animator)
            _animator.Play(Animator.StringToHash("Pick"));
    }

    public virtual void OnPointerUp()
    {
        // Restores full opacity by changing only alpha, so a grey tint from
        // TintUnavailableBuildings stays.
        ManageFocus(false);
    }

    public void ShowPremiumPopup()
    {
        ShowPremiumPopupEvent?.Invoke();
    }

    public event Definitions.General.VoidDelegate ShowPremiumPopupEvent;

    public virtual void OnPickableMoved(bool isAvailable)
    {
        OnMoved?.Invoke(isAvailable);
    }

    public virtual void OnPickableSelected(bool isAvailable)
    {
        OnSelected?.Invoke(isAvailable);
    }

    public virtual void OnPickableDeselected()
    {
        OnDeselected?.Invoke();
    }

    public virtual void OnPlacePositionIsChanged()
    {
        OnPlaceChanged?.Invoke();
    }

    public void SetDefaultMaterial()
    {
        Renderer2D.material = _defaultMaterial;
    }

    public void SetGreenHighlightMaterial()
    {
        Renderer2D.material = _greenHighlightMaterial;
    }

    public void SetRedHighlightMaterial()
    {
        Renderer2D.material = _redHighlightMaterial;
    }

    public void SetBlueHighlightMaterial()
    {
        Renderer2D.material = _blueHighlightMaterial;
    }

    public void Init()
    {
        FindReferences();
    }

    void ManageFocus(bool isFocused)
    {
        if (!_spriteRenderer)
            return;

        var color = _spriteRenderer.color;
        if (isFocused)
        {
            // Focused sprites are drawn at 75 percent opacity.
            color.a = 0.75f;
        }
        else
        {
            color.a = 1;
        }
        _spriteRenderer.color = color;
    }

    public virtual void OnPointerDrag()
    {
    }


    public void SetPosition(Vector3 position, PositionType givenPositionType, bool isSnapped = false)
    {
        switch (givenPositionType)
        {
            case PositionType.Isometric:
            {
                // Isometric input is a grid cell, so fractions are cut off before converting to
                // world space.
                Vector3 finalPos = CBMapController.CalculateWorldPosition((int)position.x, (int)position.y);
                transform.position = finalPos;
            }
                break;
            case PositionType.World:
            {
                // World input is turned into grid coordinates and truncated into the building's
                // column and row, so a point mapping to (3.7, 5.2) stores column 3, row 5.
                Vector3 realpos = CBMapController.CalculateIsometricPosition(position);
                if (_building != null)
                {
                    _building.Column = (int)realpos.x;
                    _building.Row = (int)realpos.y;
                }

                // Snapping re-enters through the isometric branch so the sprite sits exactly on
                // the cell; otherwise it follows the raw point.
                if (isSnapped)
                    SetPosition(realpos, PositionType.Isometric);
                else
                    transform.position = position;
            }
                break;
        }
    }

    void Awake()
    {
        FindReferences();
    }

    void Start()
    {
        // Start runs after Awake, so the renderer found there is ready to tint.
        TintUnavailableBuildings();        
    }

    void TintUnavailableBuildings()
    {
        // Every building type except 1 is locked without a premium subscription, and the lock is
        // set on the building definition as well as shown in the colour.
        if (!AccountData.Subscription.IsPremium && _building != null && _building.BuildingTypeId != 1)
        {
            _spriteRenderer.color = Color.gray;
            _building.IsPremiumLocked = true;
        }
    }

    void FindReferences()
    {
        // Each lookup fills only a field that is still empty, so references set in the Inspector
        // or by an earlier call are kept.
        if (_spriteRenderer == null)
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        if (_isometricElement == null)
        {
            var element = GetComponent<CBElementDefinition>();

            if (element != null)
            {
                _isometricElement = element;
            }
            else
            {
                var building = GetComponent<CBBuildingDefinition>();

                if (building != null)
                {
                    _isometricElement = building;
                }
            }
        }

        if (_animator == null)
        {
            _animator = GetComponent<Animator>();
        }
    }
}
