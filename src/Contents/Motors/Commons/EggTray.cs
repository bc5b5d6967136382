/*
 * Sizes an egg tray to a parent width and fills it with egg-space copies. SetEggTray runs three
 * steps in a fixed order. It sets the tray size from the parent width, then the grid from that
 * tray size, then the reference egg from the grid cell size. Each step reads what the one before
 * it wrote. The loop toggles the reference egg before making each egg-space copy.
 * EggTrayParameters holds the ratios that scale the tray's 590×250 layout to any width.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons
{
    public class EggTray : MonoBehaviour
    {
        #region CONSTANT VARIABLES
        private const float                         EGG_DISPLACEMENT_Y              = 20.0f;
        private const int                           DEFAULT_EGG_TRAY_SIZE           = 10;
        private const float                         OUTLINE_PERCENTAGE              = 0.02f;
        #endregion

        [SerializeField] private RectTransform      _eggTrayParent;
        [SerializeField] private GridLayoutGroup    _eggTrayGrid; 
        [SerializeField] private GameObject         _eggSpace;
        [SerializeField] private Image              _eggReference;
        [SerializeField] private Outline            _outline;
        [SerializeField] private LayoutElement      _layoutElement;

        /// <summary>
        /// Tray size is read by SetEggTrayParameters, so it must be assigned before that call.
        /// </summary>
        private int _eggTraySize                                                    = DEFAULT_EGG_TRAY_SIZE;

        public LayoutElement                        EggTrayLayoutElement           => _layoutElement;

        public void SetEggTray(int value, Vector2 parentSize, int eggTraySize = DEFAULT_EGG_TRAY_SIZE)
        {
            _eggTraySize                                                            = eggTraySize;
            SetEggTrayParameters(parentSize);
            // Takes the tray's sizeDelta that was set one line above, not the incoming parentSize.
            SetGridParameters(_eggTrayParent.sizeDelta);
            SetEggParameters();
            
            for (int i = 0; i < _eggTraySize; i++)
            {
                // The reference egg is active for the first `value` iterations and inactive after.
                // For value 3 and size 10, three copies are made while it is on and seven while it
                // is off.
                _eggReference.gameObject.SetActive(i < value);
                Instantiate(_eggSpace, _eggTrayParent).SetActive(true);
            }            
        }

        private void SetGridParameters(Vector2 parentSize)
        {
            EggTrayParameters parameters                                            = new EggTrayParameters();
            // For a tray of 590×250 the spacing is (15, 25), the cell is 100 and the left and top
            // padding are 15. Spacing uses both axes, but the cell size uses only the width.
            Vector2 spacing                                                         = new Vector2(parentSize.x * parameters.SPACING_RATIO_X, parentSize.y * parameters.SPACING_RATIO_Y);
            float cellSize                                                          = parentSize.x * parameters.CELL_SIZE_RATIO;
            
            _eggTrayGrid.cellSize                                                   = Vector2.one * cellSize;
            _eggTrayGrid.spacing                                                    = spacing;
            // Padding is converted to int, so fractional spacing is truncated, e.g. 14.7 becomes
            // 14.
            _eggTrayGrid.padding.left                                               = _eggTrayGrid.padding.top = (int)spacing.x;                
        }

        private void SetEggParameters()
        {
            Vector2 cellSize                                                        = _eggTrayGrid.cellSize;
            Vector2 eggReferenceResolution                                          = _eggReference.sprite.rect.size;
            // The sprite's height-to-width ratio keeps the egg's proportions once its width
            // matches the cell.
            float eggRatio                                                          = eggReferenceResolution.y / eggReferenceResolution.x;
            RectTransform eggReferenceRectTransform                                 = _eggReference.rectTransform;

            eggReferenceRectTransform.sizeDelta                                     = new Vector2(cellSize.x, cellSize.x * eggRatio);
            // The lift is 20 percent of the cell width, e.g. a 100 cell raises the egg by 20.
            eggReferenceRectTransform.anchoredPosition                              = Vector2.up * (cellSize.x /100) * EGG_DISPLACEMENT_Y;
        }

        private void SetEggTrayParameters(Vector2 parentSize)
        {
            // Five or fewer eggs use half height, as in one row. At a width of 590 the height is
            // 125 for five or fewer and 250 otherwise.
            float height                                                            = _eggTraySize <= 5 ? parentSize.x * new EggTrayParameters().HEIGHT_RATIO/2 : parentSize.x * new EggTrayParameters().HEIGHT_RATIO;
            _eggTrayParent.sizeDelta                                                = new Vector2(parentSize.x, height);
            // The outline offset is 2 percent of the width, e.g. 11.8 at 590.
            _outline.effectDistance                                                 = Vector2.one * parentSize.x * OUTLINE_PERCENTAGE;
        }
               
    }

    /// <summary>
    /// Readonly instance fields, so callers create an instance to read the ratios. Each ratio
    /// divides a default pixel size by the default width or height.
    /// </summary>
    public class EggTrayParameters
    {
        public readonly float                       HEIGHT_RATIO                    = 250.0f/590.0f;
        public readonly float                       WIDTH_RATIO                     = 590.0f/250.0f;
        public readonly float                       SPACING_RATIO_X                 = 15.0f/590.0f;
        public readonly float                       SPACING_RATIO_Y                 = 25.0f/250.0f;
        public readonly float                       CELL_SIZE_RATIO                 = 100f/590.0f;

        public const float                         DEFAULT_DIMENSIONS_X            = 590.0f;
        public const float                         DEFAULT_DIMENSIONS_Y            = 250.0f;
        public const float                         DEFAULT_SPACING_X               = 15.0f;
        public const float                         DEFAULT_SPACING_Y               = 25.0f;
        public const float                         DEFAULT_CELLSIZE                = 100.0f;
    }
}
