/*
 * Draws a cell's frame as four corner pieces, each with an outline object and a background object,
 * and drives colour changes through a ColorFeedbackEffect. The corner methods switch outline and
 * background together. The colour methods all act on the effect's FeedbackImages. Selection
 * feedback loops toward, or moves once to, the stored original colours. SetBackgroundColor moves
 * to a given colour and optionally back, and the SetOriginalColors overloads reset or replace the
 * colours that later feedback returns to.
 */
using Contents.Tools;
using UnityEngine;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public class CellBox : MonoBehaviour
    {
        [Header("Outline Objects")]
        [SerializeField]
        private GameObject _outlineTopRightCorner;
        [SerializeField]
        private GameObject _outlineTopLeftCorner;
        [SerializeField]
        private GameObject _outlineBottomLeftCorner;
        [SerializeField]
        private GameObject _outlineBottomRightCorner;

        [Header("Background Object")]
        [SerializeField]
        private GameObject _backgroundTopRightCorner;
        [SerializeField]
        private GameObject _backgroundTopLeftCorner;
        [SerializeField]
        private GameObject _backgroundBottomLeftCorner;
        [SerializeField]
        private GameObject _backgroundBottomRightCorner;

        [SerializeField]
        private Color _incorrectBackgroundColor;

        [SerializeField]
        private ColorFeedbackEffect _colorFeedbackEffect;

        public Color IncorrectBackgroundColor => _incorrectBackgroundColor;

        /// <summary>
        /// right picks the top-right corner, otherwise the top-left; active shows or hides both its
        /// outline and its background.
        /// </summary>
        public void SetTopSquared(bool right, bool active)
        {
            if (right)
            {
                _outlineTopRightCorner.SetActive(active);
                _backgroundTopRightCorner.SetActive(active);
            }
            else
            {
                _outlineTopLeftCorner.SetActive(active);
                _backgroundTopLeftCorner.SetActive(active);
            }
        }

        public void SetBottomSquared(bool right, bool active)
        {
            if (right)
            {
                _outlineBottomRightCorner.SetActive(active);
                _backgroundBottomRightCorner.SetActive(active);
            }
            else
            {
                _outlineBottomLeftCorner.SetActive(active);
                _backgroundBottomLeftCorner.SetActive(active);
            }
        }

        /// <summary>
        /// Applies the same state to all four corners.
        /// </summary>
        public void SetFullSquared(bool active)
        {
            SetTopSquared(true, active);
            SetTopSquared(false, active);

            SetBottomSquared(true, active);
            SetBottomSquared(false, active);
        }

        public void SelectFeedback(bool status)
        {
            // true starts a looping transition toward the original colours; false runs a single
            // ToColor transition to them.
            if (status)
            {
                _colorFeedbackEffect.LoopToColor(_colorFeedbackEffect.FeedbackImages, _colorFeedbackEffect.OriginalColors, null, 5f, 0.6f);
            }
            else
            {
                _colorFeedbackEffect.ToColor(_colorFeedbackEffect.FeedbackImages, _colorFeedbackEffect.OriginalColors, 5, 0.6f);
            }
        }

        public void SetBackgroundColor(Color color, bool goBack = false)
        {
            if (goBack)
            {
                // With goBack the images move to the colour and then back, instead of staying on
                // it.
                _colorFeedbackEffect.ToColorAndBack(_colorFeedbackEffect.FeedbackImages, color, 5f, 2f, 0.6f);
            }
            else
            {
                _colorFeedbackEffect.ToColor(_colorFeedbackEffect.FeedbackImages, color, 5f, 0.6f);
            }
        }

        public void SetOriginalColors()
        {
            _colorFeedbackEffect.SetOriginalColors();
        }

        /// <summary>
        /// Replaces the original colours that later feedback and SetColorDirect move to.
        /// </summary>
        public void SetOriginalColors(Color color)
        {
            _colorFeedbackEffect.SetOriginalColors(color);
        }

        /// <summary>
        /// Applies the stored original colours to the feedback images through ToColorDirect instead
        /// of ToColor.
        /// </summary>
        public void SetColorDirect()
        {
            _colorFeedbackEffect.ToColorDirect(_colorFeedbackEffect.FeedbackImages, _colorFeedbackEffect.OriginalColors);
        }
    }
}
