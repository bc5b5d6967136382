/*
 * Groups the colour buttons and passes the active colour on to the shape instantiators tool. When
 * any GPColoringTool opens, its material and colour become the instantiators' ones, and when that
 * same tool closes they fall back to white with the default material. Lock, Unlock and Init fan
 * out to every button, and EnableColors locks them all before unlocking only the requested ones.
 * The static open and close events are subscribed in Awake and removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.Geopla.Tools
{
    public class GPColorsTool : GPTool
    {
        [System.Serializable]
        public struct MaterialAndColor
        {
            [SerializeField] private Material _material;
            [SerializeField] private Color _color;

            public Material Material { get => _material; set => _material = value; }
            public Color Color { get => _color; set => _color = value; }
        }
        /// <summary>
        /// EnableColors casts these values to indexes into _colors, so the array order must match.
        /// For example, blue (3) unlocks _colors[3], and using none or shadow needs entries at 4
        /// and 5.
        /// </summary>
        public enum BucketColors
        {
            red = 0, yellow = 1, green = 2, blue = 3,
            none = 4,
            shadow = 5
        }

        [SerializeField] private GPShapeInstantiatorsTool _shapeInstantiatorsTool;
        [SerializeField] private GPColoringTool[] _colors;
        [SerializeField] private Material _defaultMaterial;
        private GPColoringTool _currentColor;

        public override void Lock()
        {
            for (int i = 0; i < _colors.Length; i++)
            {
                _colors[i].Lock();
            }
        }
        public override void Unlock()
        {
            for (int i = 0; i < _colors.Length; i++)
            {
                _colors[i].Unlock();
            }
        }

        /// <summary>
        /// Builds a new array on each call; MaterialAndColor is a struct, so the entries are copies
        /// and editing them doesn't change the buttons.
        /// </summary>
        public MaterialAndColor[] Colors
        {
            get
            {
                MaterialAndColor[] colors = new MaterialAndColor[_colors.Length];
                for (int i = 0; i < _colors.Length; i++)
                {
                    colors[i] = _colors[i].MaterialAndColor;
                }
                return colors;
            }
        }

        public GPColoringTool[] ColoringColors => _colors;
        public Material DefaultMaterial => _defaultMaterial;

        public void Init(GPGeoplaController geoplaController)
        {
            for (int i = 0; i < _colors.Length; i++)
            {
                _colors[i].Init(geoplaController);
            }
        }

        /// <summary>
        /// Locking everything first means any colour missing from the list ends up locked, whatever
        /// state it was in before.
        /// </summary>
        public void EnableColors(BucketColors[] colors)
        {
            for (int i = 0; i < _colors.Length; i++)
            {
                _colors[i].Lock();
            }
            for (int i = 0; i < colors.Length; i++)
            {
                _colors[(int)colors[i]].Unlock();
            }
            // When exactly one colour is enabled it opens at once; for example, [green] opens
            // _colors[2].
            if (colors.Length == 1) _colors[(int)colors[0]].Open();
        }        

        private void Awake()
        {
            base.Awake();
            GPColoringTool.OnAnyColorIsOpenEvent += OnAnyColorIsOpen;
            GPColoringTool.OnAnyColorIsCloseEvent += OnAnyColorIsClosed;
        }

        private void Start()
        {
            // Runs after every Awake, so the instantiators start with the white tint before any
            // colour opens.
            _shapeInstantiatorsTool.InstantiatorsColor = GPColoringTool.DEFAULT_COLOR;
        }

        private void OnDestroy()
        {
            GPColoringTool.OnAnyColorIsOpenEvent -= OnAnyColorIsOpen;
            GPColoringTool.OnAnyColorIsCloseEvent -= OnAnyColorIsClosed;
        }

        private void OnAnyColorIsOpen(GPColoringTool colorTool)
        {
            _shapeInstantiatorsTool.MaterialAndColor = colorTool.MaterialAndColor;
            _shapeInstantiatorsTool.InstantiatorsColor = colorTool.MaterialAndColor.Color;
            _currentColor = colorTool;
        }

        private void OnAnyColorIsClosed(GPColoringTool colorTool)
        {
            // A close from a tool other than the current one is ignored, so it can't reset a
            // colour that another tool has just opened.
            if (colorTool != _currentColor) return;

            // Starts from a default struct and fills in white and the default material as the
            // fallback pair.
            MaterialAndColor materialAndColor = default;
            materialAndColor.Color = GPColoringTool.DEFAULT_COLOR;
            materialAndColor.Material = _defaultMaterial;
            _shapeInstantiatorsTool.MaterialAndColor = materialAndColor;
            _shapeInstantiatorsTool.InstantiatorsColor = GPColoringTool.DEFAULT_COLOR;
            colorTool = null;
        }
    }
}
