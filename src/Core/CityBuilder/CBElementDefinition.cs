/*
 * Represents one cell of the city map. The long Init stores the cell's data (sprites, flip flags,
 * unlock rule, which building kinds it holds, grid position, raw element string), then the short
 * Init draws the base sprite. In play mode, an unlocked cell switches to its unlocked sprite and
 * gets a child white highlight renderer, whose alpha follows the map controller's OnHighlightTick
 * between Highlight and StopHighlight. Any other cell gets a non-draggable one-cell
 * PickableElement instead. In edit mode only the base sprite is set.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Core.CityBuilder
{
    public class CBElementDefinition : MonoBehaviour, ICBHasIsometricPosition, ICBElement, ICBBuildable
    {
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private Sprite _whiteHighlightSprite;

        [Space(10)]
        [Header("Read-only data. DO NOT modify from inspector.")]
        [ShowAssetPreview(64, 64)]
        [SerializeField]
        private Sprite _baseSprite;
        [ReadOnly] [SerializeField]
        private bool _isBaseSpriteFlipped;
        [ReadOnly] [SerializeField]
        private bool _isUnlockable;
        [ReadOnly] [SerializeField]
        private int _unlockLevel;
        [ShowAssetPreview(64, 64)]
        [SerializeField]
        private Sprite _unlockedSprite;
        [ReadOnly] [SerializeField]
        private bool _isUnlockedSpriteFlipped;
        [ReadOnly] [SerializeField]
        private bool _holdsNormalBuildings;
        [ReadOnly] [SerializeField]
        private bool _holdsSpecialBuildings;
        [ReadOnly] [SerializeField]
        private bool _holdsBeachBuildings;
        [ReadOnly] [SerializeField]
        private int _column;
        [ReadOnly] [SerializeField]
        private int _row;
        [ReadOnly] [SerializeField]
        private string _rawElement;

        private CBMapController _mapController;
        private Coroutine _highlightCoroutine;
        private SpriteRenderer _highlightSpriteRenderer;
        /// <summary>
        /// Fully transparent white is the resting colour of the highlight renderer. Ticks change
        /// only its alpha.
        /// </summary>
        private Color _clearWhiteColor = new(1f, 1f, 1f, 0f);
        private PickableElement _pickableElement;

        private bool _isHighlighting;

        public Sprite BaseSprite { get => _baseSprite; private set => _baseSprite = value; }
        public bool IsBaseSpriteFlipped { get => _isBaseSpriteFlipped; private set => _isBaseSpriteFlipped = value; }
        public bool IsUnlockable { get => _isUnlockable; private set => _isUnlockable = value; }
        public int UnlockLevel { get => _unlockLevel; private set => _unlockLevel = value; }
        public Sprite UnlockedSprite { get => _unlockedSprite; private set => _unlockedSprite = value; }
        public bool IsUnlockedSpriteFlipped { get => _isUnlockedSpriteFlipped; private set => _isUnlockedSpriteFlipped = value; }
        public bool HoldsNormalBuildings { get => _holdsNormalBuildings; private set => _holdsNormalBuildings = value; }
        public bool HoldsSpecialBuildings { get => _holdsSpecialBuildings; private set => _holdsSpecialBuildings = value; }
        public bool HoldsBeachBuildings { get => _holdsBeachBuildings; private set => _holdsBeachBuildings = value; }
        public int Column { get => _column; private set => _column = value; }
        public int Row { get => _row; private set => _row = value; }
        public string RawElement { get => _rawElement; private set => _rawElement = value; }
        /// <summary>
        /// Delegates to the map controller, so it needs Init to have run first.
        /// </summary>
        public bool IsOccupiedByBuilding => _mapController.IsOccupiedByBuilding(this);

        public Vector3 Position => new Vector2(Column, Row);

        public void Init(
            CBMapController mapController,
            Sprite baseSprite,
            bool isBaseSpriteFlipped,
            bool isUnlockable,
            int unlockLevel,
            Sprite unlockedSprite,
            bool isUnlockedSpriteFlipped,
            bool holdsNormalBuildings,
            bool holdsSpecialBuildings,
            bool holdsBeachBuildings,
            int row,
            int column,
            string rawElement
        ) {
            BaseSprite = baseSprite;
            IsBaseSpriteFlipped = isBaseSpriteFlipped;
            IsUnlockable = isUnlockable;
            UnlockLevel = unlockLevel;
            UnlockedSprite = unlockedSprite;
            IsUnlockedSpriteFlipped = isUnlockedSpriteFlipped;
            HoldsNormalBuildings = holdsNormalBuildings;
            HoldsSpecialBuildings = holdsSpecialBuildings;
            HoldsBeachBuildings = holdsBeachBuildings;
            Row = row;
            Column = column;
            RawElement = rawElement;

            Init(mapController);
        }

        /// <summary>
        /// Can be called alone when the serialized fields already hold the cell's data, for example
        /// values saved by a previous long Init.
        /// </summary>
        public void Init(CBMapController mapController) {
            _mapController = mapController;

            _spriteRenderer.sprite = BaseSprite;
            _spriteRenderer.flipX = IsBaseSpriteFlipped;
            // Application.isPlaying is false in the editor outside play mode, which skips creating
            // child objects and components there.
            var isEditMode = !Application.isPlaying;

            if (!isEditMode && IsUnlocked()) {
                ShowUnlockedSprite();
                var highlightGameObject = new GameObject();
                highlightGameObject.name = "HighlightSpriteRenderer";
                highlightGameObject.transform.SetParent(transform, false);
                // The highlight is drawn at 90% of the cell's scale, on the FloorPlus layer at
                // order 1.
                highlightGameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
                _highlightSpriteRenderer = highlightGameObject.AddComponent<SpriteRenderer>();
                _highlightSpriteRenderer.sortingLayerName = "FloorPlus";
                _highlightSpriteRenderer.sortingOrder = 1;
                _highlightSpriteRenderer.sprite = _whiteHighlightSprite;
                _highlightSpriteRenderer.color = _clearWhiteColor;
            } else if (!isEditMode) {
                // The pickable's size is one cell, it uses this object's SpriteRenderer, and it
                // reports this cell as its isometric element.
                _pickableElement = gameObject.AddComponent<PickableElement>();
                _pickableElement.IsDraggable = false;
                _pickableElement.Size = Vector2.one;
                _pickableElement.Renderer2D = GetComponent<SpriteRenderer>();
                _pickableElement.IsometricElement = this;
            }
        }

        private void OnDestroy()
        {
            if (_mapController != null)
            {
                _mapController.OnHighlightTick -= HighlightTick;
            }
        }

        /// <summary>
        /// Both conditions must hold: the cell is unlockable and the unlocked zones level has
        /// reached UnlockLevel. For example, UnlockLevel 3 with level 3 gives true. If
        /// GameController.Instance is null, the lifted comparison against null yields false.
        /// </summary>
        public bool IsUnlocked() {
            return IsUnlockable && GameController
                .Instance?.UnlockedZonesLevel >= UnlockLevel;
        }

        /// <summary>
        /// The flag makes repeated calls subscribe only once. Ticks write to
        /// _highlightSpriteRenderer, which Init creates only for unlocked cells in play mode.
        /// </summary>
        public void Highlight()
        {
            if (!_isHighlighting)
            {
                _isHighlighting = true;
                _mapController.OnHighlightTick += HighlightTick;
            }
        }

        /// <summary>
        /// Unsubscribes and restores transparency only if a highlight is active, so extra calls do
        /// nothing.
        /// </summary>
        public void StopHighlight()
        {
            if (_isHighlighting)
            {
                _isHighlighting = false;
                _mapController.OnHighlightTick -= HighlightTick;
                _highlightSpriteRenderer.color = _clearWhiteColor;
            }
        }

        public void HighlightTick(float lerpedAlpha)
        {
            _highlightSpriteRenderer.color = new Color(
                _highlightSpriteRenderer.color.r,
                _highlightSpriteRenderer.color.g,
                _highlightSpriteRenderer.color.b,
                lerpedAlpha
            );
        }

        /// <summary>
        /// Toggles by comparing the current sprite with BaseSprite: if they match it shows the
        /// unlocked sprite, otherwise the base one. Cells that are not unlockable are left
        /// unchanged.
        /// </summary>
        public void SwitchSprite() {
            if (IsUnlockable)
            {
                if (_spriteRenderer.sprite == BaseSprite)
                {
                    ShowUnlockedSprite();
                }
                else
                {
                    ShowBaseSprite();
                }
            }
        }

        public void ShowUnlockedSprite() {
            _spriteRenderer.sprite = UnlockedSprite;
            _spriteRenderer.flipX = IsUnlockedSpriteFlipped;
        }

        public void ShowBaseSprite() {
            _spriteRenderer.sprite = BaseSprite;
            _spriteRenderer.flipX = IsBaseSpriteFlipped;
        }

        public void SwitchUnlockTextVisibility() { }
    }
}
