/*
 * Drives a card's color feedback by animating the FeedbackImages of one shared
 * ColorFeedbackEffect. The correct-answer path passes SetBlockedColorFeedback as the completion
 * action, so a correct card settles into gray. The incorrect path uses the to-color-and-back call.
 * ResetColors animates the images toward the effect's OriginalColors.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.MO
{
    public class CardColorHandler
    {
        /// <summary>
        /// Index of the card frame within FeedbackImages.
        /// </summary>
        private const int CARD_FRAME_IMAGE_NUMBER = 0;

        private Tools.ColorFeedbackEffect _colorFeedbackEffect;

        private Color _correctColor = Definitions.Colors.CORRECT;
        private Color _incorrectColor = Definitions.Colors.INCORRECT;
        private Color _blockedColor = Color.gray;

        public CardColorHandler(Tools.ColorFeedbackEffect colorFeedbackEffect)
        {
            _colorFeedbackEffect = colorFeedbackEffect;
        }

        public void SetCorrectColorFeedback(bool correct, float time)
        {
            if (correct)
                _colorFeedbackEffect.ToColorWaitAndActionInTime(_colorFeedbackEffect.FeedbackImages, _correctColor, time, 2, 0.6f, SetBlockedColorFeedback);
            else
                _colorFeedbackEffect.ToColorAndBackInTime(_colorFeedbackEffect.FeedbackImages, _incorrectColor, time, 2, 0.6f);
        }

        public void SetBlockedColorFeedback()
        {
            // The frame turns gray at once, while the next line transitions every feedback image,
            // the frame included, toward gray.
            _colorFeedbackEffect.FeedbackImages[CARD_FRAME_IMAGE_NUMBER].color = _blockedColor;
            _colorFeedbackEffect.ToColorFullRelation(_colorFeedbackEffect.FeedbackImages, _blockedColor, 5f, 0.6f);
        }

        /// <summary>
        /// This parameterless overload is separate from SetCorrectColorFeedback(bool, float) and
        /// applies only the correct color transition, with no blocked follow-up.
        /// </summary>
        public void SetCorrectColorFeedback()
        {
            _colorFeedbackEffect.ToColorFullRelation(_colorFeedbackEffect.FeedbackImages, _correctColor, 5f, 0.6f);
        }

        public void ResetColors()
        {
            _colorFeedbackEffect.ToColor(_colorFeedbackEffect.FeedbackImages, _colorFeedbackEffect.OriginalColors, 5f, 1);
        }
    }
}
