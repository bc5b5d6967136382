/*
 * Shared measurements for a numeric line: SetLineWidth caches the table line's world corners and
 * width, which the extremes, the relative width and the subclasses' mappings all read, so it must
 * run first.
 */
using Contents.AppletControllers.A146;
using UnityEngine;

namespace Contents.AppletControllers.A146
{
    public class NumericLineBase : MonoBehaviour
    {
        [SerializeField] protected float _numericLineWidthRelation = 0.1f;
        public float NumericLineWidthRelation => _numericLineWidthRelation;

        [SerializeField] protected Transform _transform;
        [SerializeField] protected RectTransform _tableLineRectTransform;

        protected Vector3[] _corners;
        protected float _lineWidth;

        public virtual void SetLineWidth()
        {
            _corners = new Vector3[4];
            _tableLineRectTransform.GetWorldCorners(_corners);

            // Unity orders corners bottom-left, top-left, top-right, bottom-right, so the width
            // comes from the bottom pair and the extremes use the top pair.
            _lineWidth = Mathf.Abs(_corners[3].x - _corners[0].x);
        }

        public float GetRelativeWidth()
        {
            // For example, a width of 800 with a relation of 0.1 gives 80.
            return _lineWidth * _numericLineWidthRelation;
        }

        public void SetStatus(bool status)
        {
            _transform.gameObject.SetActive(status);
        }

        public float GetLeftExtremePosition()
        {
            return _corners[1].x;
        }

        public float GetRightExtremePosition()
        {
            return _corners[2].x;
        }
    }
}
