/*
 * Wraps a UI button so it can be shown or hidden, made interactable, moved, and given colour
 * feedback that loops while selected and goes back to the effect's stored original colours when
 * deselected or shown again.
 */
using Contents.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public class RectangularMultiplicationButton : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private ColorFeedbackEffect _colorFeedbackEffect;
        
        public Button UIButton => _button;
        
        public void SetStatus(bool status)
        {
            gameObject.SetActive(status);
            // Colours are reset only when showing, and only once the effect holds both feedback
            // images and original colours.
            if (status && _colorFeedbackEffect.FeedbackImages != null && _colorFeedbackEffect.OriginalColors != null)
                _colorFeedbackEffect.ToColorDirect(_colorFeedbackEffect.FeedbackImages, _colorFeedbackEffect.OriginalColors);
        }

        public void SetInteractable(bool status)
        {
            _button.interactable = status;
        }

        public void SetLocalPosition(Vector3 position)
        {
            transform.localPosition = position;
        }
        
        public void SelectFeedback(bool status)
        {
            if (status)
            {
                // Both colour arguments are null here; the effect decides what that means.
                _colorFeedbackEffect.LoopToColor(_colorFeedbackEffect.FeedbackImages, null, null, 5f, 0.6f);
            }
            else
            {
                // Uses the same 5f and 0.6f values as the selection loop above.
                _colorFeedbackEffect.ToColor(_colorFeedbackEffect.FeedbackImages, _colorFeedbackEffect.OriginalColors, 5f, 0.6f);
            }
        }
    }
}
