/*
 * Shows the correct and player numbers on a colored numeric line and places the player's marker.
 * The stored numbers are used only to choose on which side of the line transform's x the estimate
 * goes, at a distance scaled by the precision.
 */
using TMPro;
using UnityEngine;

namespace Contents.AppletControllers.A146
{
    public class NumericLineColoredController : NumericLineBase
    {
        [Header("Correct Number")]
        [SerializeField]
        GameObject _correctNumberObject;
        [SerializeField]
        TextMeshProUGUI _correctNumberText;

        [Header("Player Number")]
        [SerializeField]
        GameObject _playerNumberObject;
        [SerializeField]
        Transform _playerNumberTransform;
        [SerializeField]
        TextMeshProUGUI _playerNumberText;

        float _correctNumber;
        float _playerNumber;

        public void SetNumbersStatus(bool status)
        {
            SetCorrectNumberStatus(status);
            SetPlayerNumberStatus(status);
        }

        public void SetCorrectNumberStatus(bool status)
        {
            _correctNumberObject.SetActive(status);
        }

        public void SetPlayerNumberStatus(bool status)
        {
            _playerNumberObject.SetActive(status);
        }

        public void SetCorrectNumberText(string text, float number)
        {
            _correctNumberText.text = text;
            _correctNumber = number;
        }
        public void SetPlayerNumber(string text, float number)
        {
            _playerNumberText.text = text;
            _playerNumber = number;
        }

        public float GetEstimationRelativePosition(float precision)
        {
            // The distance is the width times the precision, divided by the width relation and
            // then halved: a width of 800, a precision of 0.05 and a relation of 0.1 give 200.
            float offset = _lineWidth * precision * (1f / _numericLineWidthRelation) / 2f;

            // The offset goes right when the player's number is above the correct one and left
            // otherwise, including when the two are equal.
            offset *= _playerNumber > _correctNumber ? 1 : -1;
            return _transform.position.x + offset;
        }

        public void SetPlayerNumberPosition(float positionX)
        {
            Vector3 tempPosition = _playerNumberTransform.position;
            _playerNumberTransform.position = new Vector3(positionX, tempPosition.y, tempPosition.z);
        }
    }
}
