/*
 * Maps between values and world x positions on a numeric line whose ends are labeled by SetRange.
 * It also manages feedback on the line: an exact-point marker, a colored subline controller and
 * evenly spaced vertical dividers. SetLineWidth must run before the conversions because they read
 * the cached corners and width. SetRange must also run first with distinct ends, because the
 * conversions divide by the span.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Utils;

namespace Contents.AppletControllers.A146
{
    public class NumericLineController : NumericLineBase
    {
        [SerializeField]
        TextMeshProUGUI _leftNumberText;
        [SerializeField]
        TextMeshProUGUI _rightNumberText;

        [SerializeField]
        SublineFeedbackController _sublineFeedbackController;
        [SerializeField]
        GameObject _sublineExactPointObject;

        [SerializeField]
        GameObject _verticalLinePrefab;

        Vector2Int _range;
        public SublineFeedbackController SublineFeedbackController => _sublineFeedbackController;


        Queue<GameObject> _verticalLines = new Queue<GameObject>();

        public void SetRange(Vector2Int range)
        {
            _range = range;

            _leftNumberText.text = UtilFunctions.NumberToString(range.x);
            _rightNumberText.text = UtilFunctions.NumberToString(range.y);
        }

        /// <summary>
        /// This is the inverse of GetPositionFromNumericLineValue: with the left end at x = -400, a
        /// width of 800 and a range of 0 to 1000, x = 0 maps to 500.
        /// </summary>
        public float GetPositionInRange(float position)
        {
            return GetRelativePosition(position) * RangeDifference() + _range.x;
        }

        /// <summary>
        /// given any number in the NUMERIC LINE, returns the position
        /// </summary>
        public float GetPositionFromNumericLineValue(float number)
        {
            // With the same numbers, 500 maps back to (500 - 0) * 800 / 1000 - 400 = 0.
            return (number - _range.x) * _lineWidth / RangeDifference() + _corners[1].x;
        }

        public void SetSublineExactPointPosition(float positionX)
        {
            Vector3 tempPosition = _sublineExactPointObject.transform.position;
            _sublineExactPointObject.transform.position = new Vector3(positionX, tempPosition.y, tempPosition.z);
        }

        public void SetSublineExactPointStatus(bool status)
        {
            _sublineExactPointObject.SetActive(status);
        }

        public void SetSublineCorrectionFeedback(StatementValidator.EstimationType estimationType)
        {
            _sublineFeedbackController.SetFeedbackCorrection(estimationType);
        }

        public void SetSublineNormalFeedback()
        {
            _sublineFeedbackController.SetNormal();
        }

        float GetRelativePosition(float position)
        {
            return (position - _corners[1].x) / _lineWidth;
        }

        float RangeDifference()
        {
            return _range.y - _range.x;
        }

        /// <summary>
        /// Places numberDivision - 1 interior dividers, stepping from the top-left corner; 4
        /// divisions on a width of 800 give lines at 200, 400 and 600 past the left end.
        /// </summary>
        public void VerticalLinesDivisionBy(int numberDivision)
        {
            float space = _lineWidth / numberDivision;
            Vector3 offset = new Vector3(space, 0, 0);
            Vector3 lineInstantiatePosition = _corners[1];

            for (int i = 0; i < numberDivision - 1; i++)
            {
                lineInstantiatePosition += offset;
                GameObject newVerticalLine = Instantiate(_verticalLinePrefab, lineInstantiatePosition, Quaternion.identity, _transform);
                // Each divider is queued so that RemoveVerticalLines can destroy it; new lines
                // join any that are already queued.
                _verticalLines.Enqueue(newVerticalLine);
            }
        }

        public void RemoveVerticalLines()
        {
            foreach (GameObject verticalLine in _verticalLines)
            {
                Destroy(verticalLine);
            }
            _verticalLines.Clear();
        }

        public override void SetLineWidth()
        {
            base.SetLineWidth();
            // SetScale multiplies the current x scale, so each call shrinks the subline feedback
            // again.
            _sublineFeedbackController.SetScale(_numericLineWidthRelation);
        }

        public void ResetSubline()
        {
            SetSublineExactPointStatus(false);
            SublineFeedbackController.SetStatus(false);
            SetSublineNormalFeedback();
        }
    }
}
