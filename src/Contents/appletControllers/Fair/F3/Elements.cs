/*
 * Maps the activity's shape, pattern and color enums to sprites, tint colors and rotations used by
 * the machine and painter controllers. Shape and pattern lookups index inspector arrays by the
 * enum's numeric value, while colors and rotations come from switches in code.
 */
using UnityEngine;

namespace Contents.AppletControllers.Fair.F3
{
    public class Elements : MonoBehaviour
    {
        [Header("Activity images")]
        [SerializeField] Sprite[] _objectImages;
        [SerializeField] Color[] _objectImageColors;
        [SerializeField] Sprite[] _patternImages;
        [SerializeField] Sprite _colorImage;


        private Sprite[] ObjectImages => _objectImages;
        private Color[] ObjectImageColors => _objectImageColors;
        private Sprite[] PatternImages => _patternImages;
        private Sprite ColorImages => _colorImage;

        public enum Objects
        {
            object0, object1, object2, object3
        }

        public enum Patterns
        {
            pattern0, pattern1, pattern2, pattern3, pattern4, pattern5, pattern6, pattern7,
            pattern8, pattern9, pattern10, pattern11, pattern12, pattern13
        }

        public enum Colors
        {
            blue, red, green, yellow, pink
        }

        #region Methods
        public Sprite GetObjectImage(Objects obj)
        {
            return ObjectImages[(int)obj];
        }

        public Color GetObjectImageColor(Objects obj)
        {
            return ObjectImageColors[(int)obj];
        }

        public Sprite GetPatternImage(Patterns pattern)
        {
            return PatternImages[(int)pattern];
        }

        /// <summary>
        /// Converts the Unity color to Color32 and then overwrites its alpha byte, so RGB stays
        /// full and opacity becomes alpha/255. PainterController passes 160, about 63% opaque. A
        /// value outside the enum falls through to black.
        /// </summary>
        public Color GetPatternColor(Colors color, byte alpha = 255)
        {
            Color32 theColor = new Color32();

            switch (color)
            {
                case Colors.blue:
                    theColor = Color.blue;
                    break;
                case Colors.red:
                    theColor = Color.red;
                    break;
                case Colors.green:
                    theColor = Color.green;
                    break;
                case Colors.yellow:
                    theColor = Color.yellow;
                    break;
                case Colors.pink:
                    theColor = Color.magenta;
                    break;
                default:
                    theColor = Color.black;
                    break;
            }

            theColor.a = alpha;

            return theColor;
        }

        /// <summary>
        /// Returns a z rotation in degrees for the listed patterns. For example, pattern12 gives
        /// 90, pattern3 gives -90, and unlisted patterns such as pattern0 give 0.
        /// </summary>
        public int GetPatternRotation(Patterns pattern)
        {
            int angle = 0;

            switch (pattern)
            {
                case Patterns.pattern1:
                    angle = 180;
                    break;
                case Patterns.pattern3:
                    angle = -90;
                    break;
                case Patterns.pattern4:
                    angle = -90;
                    break;
                case Patterns.pattern11:
                    angle = 180;
                    break;
                case Patterns.pattern12:
                    angle = 90;
                    break;
                case Patterns.pattern13:
                    angle = -90;
                    break;
                default:
                    break;
            }

            return angle;
        }
        #endregion
    }
}
