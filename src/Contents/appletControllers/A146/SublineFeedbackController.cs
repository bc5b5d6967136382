/*
 * Drives the colored feedback bar of the numeric subline: it moves the bar horizontally, shows or
 * hides it, narrows its width, and tints its image by estimation grade or back to a neutral color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.A146
{
    public class SublineFeedbackController : MonoBehaviour
    {
        [SerializeField]
        GameObject _gameObject;
        [SerializeField]
        RectTransform _rectTransform;

        [SerializeField]
        Image _image;

        [SerializeField]
        Color _badColor;
        [SerializeField]
        Color _greatColor;
        [SerializeField]
        Color _goodColor;

        [SerializeField]
        Color _normalColor;

        public void SetPosition(float positionX)
        {
            Vector3 tempPosition = _rectTransform.position;
            _rectTransform.position = new Vector3(positionX, tempPosition.y, tempPosition.z);
        }

        public void SetFeedbackCorrection(StatementValidator.EstimationType estimationType)
        {
            // ACCEPTABLE leaves the current color in place, which after SetNormal is the normal
            // color.
            switch (estimationType)
            {
                case StatementValidator.EstimationType.BAD:
                    _image.color = _badColor;
                    break;
                case StatementValidator.EstimationType.GREAT:
                    _image.color = _greatColor;
                    break;
                case StatementValidator.EstimationType.ACCEPTABLE:
                    break;
                case StatementValidator.EstimationType.GOOD:
                    _image.color = _goodColor;
                    break;
            }
        }

        public void SetNormal()
        {
            _image.color = _normalColor;
        }

        public void SetStatus(bool status)
        {
            _gameObject.SetActive(status);
        }

        public void SetScale(float relation)
        {
            Vector3 tempScale = _rectTransform.localScale;
            // Only x is multiplied, so a width scale of 1 with a relation of 0.1 becomes 0.1, and
            // repeated calls compound.
            _rectTransform.localScale = new Vector3(tempScale.x * relation, tempScale.y, tempScale.z);
        }
    }
}
