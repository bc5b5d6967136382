/*
 * Places a chosen number of points evenly on a circle, optionally with one of them moved to the
 * centre, and keeps a small preview of that layout next to a slider. The slider value drives
 * everything. Each change rebuilds the preview through Generate using the slider limits, then
 * passes the layout to SetGrid without closing the panel. Ending a drag raises OnUse and applies
 * the layout with the default auto-close. Generate also stores the centre and radius shown by the
 * properties, so they reflect its most recent call, whether for the preview or the grid.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.Geopla.GridGenerators
{
    public class GPCircularGridGenerator : GPGridGenerator
    {
        [SerializeField]
        private bool _hasExtraMiddlePoint;

        [SerializeField]
        private Slider _slider;

        [SerializeField]
        private Transform _minSliderPointsLimit;

        [SerializeField]
        private Transform _maxSliderPointsLimit;

        private Image[] _sliderPoints;

        private Vector2 _middlePoint = Vector2.zero;

        private float _radius;

        public Vector2 MiddlePoint
        {
            get
            {
                return _middlePoint;
            }
        }

        public bool HasMiddlePoint
        {
            get
            {
                return _hasExtraMiddlePoint;
            }
        }

        public float Radius
        {
            get
            {
                return _radius;
            }
        }

        /// <summary>
        /// maxRows and maxColumns are ignored; the point count comes only from the slider.
        /// </summary>
        public override Vector2[] Generate
            (Transform minBounds, Transform maxBounds, int maxRows, int maxColumns)
        {
            // Find the offset for each point
            int numberOfPoints = (int)_slider.value;
            // A zero slider value yields null; no preview points or grid are made.
            if (numberOfPoints == 0)
            {
                return null;
            }

            Vector2[] points = new Vector2[numberOfPoints];
            // With a middle point, one slot is kept for the centre, so the ring is divided by one
            // fewer: 7 points give 360 / 6 = 60 degrees between ring points.
            float offset = 360f / (numberOfPoints + ( _hasExtraMiddlePoint ? -1 : 0 ));

            // Find the new position for every point
            float angle = 270;
            // The radius is the horizontal distance between the bounds divided by 2.15, so a width
            // of 215 units gives 100.
            _radius = Mathf.Abs(minBounds.transform.position.x - maxBounds.transform.position.x) / 2.15f;
            // This is the centre of the box spanned by the two bounds transforms, in world space.
            Vector2 middlePoint = new Vector2((maxBounds.position.x - minBounds.position.x) / 2 + minBounds.position.x, (maxBounds.position.y - minBounds.position.y) / 2 + minBounds.position.y);

            for (int i = 0; i < numberOfPoints; i++)
            {
                Vector2 vector = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad));
                vector *= (minBounds.transform.position.x - maxBounds.transform.position.x) / 2.15f;
                vector += middlePoint;

                points[i] = vector;
                angle += offset;
            }

            _middlePoint = middlePoint;
            if (_hasExtraMiddlePoint)
            {
                // The loop placed every slot around the ring, so the last one sat at 270 + 6 × 60
                // = 630 degrees, the same angle as the first. Overwriting it with the centre loses
                // no ring point.
                points[points.Length - 1] = middlePoint;
            }

            return points;
        }

        public void Start()
        {
            CreateSliderPoints();

            // This fills the size label and pushes the initial layout without closing the panel;
            // it also rebuilds the preview that was just made.
            OnSliderValueChanged();

            base.Start();
        }

        public void OnSliderDragEnd()
        {
            // OnUse listeners are told before the grid is applied. SetGrid then deactivates this
            // object, because autoClose defaults to true.
            base.Use();
            // The count travels as rows and columns is 0, so GridBounds becomes (0, count).
            SetGrid((int)_slider.value, 0);
        }

        public void OnSliderValueChanged()
        {
            _sizeField.text = _slider.value.ToString();
            CreateSliderPoints();

            // autoClose false keeps the panel open while the slider is still moving.
            SetGrid((int)_slider.value, 0, autoClose: false);
        }

        private void CreateSliderPoints()
        {
            // The preview is rebuilt from scratch each time. Destroying the parent of the first
            // point removes them all, because every point is a child of that one holder.
            if (_sliderPoints != null)
            {
                if (_sliderPoints.Length > 0)
                {
                    Destroy(_sliderPoints[0].transform.parent.gameObject);
                }
                _sliderPoints = null;
            }

            Vector2[] points = Generate(_minSliderPointsLimit, _maxSliderPointsLimit, 0, 0);
            // With a zero slider value, _sliderPoints stays null, so the next call skips the
            // destroy step.
            if (points == null)
            {
                return;
            }

            _sliderPoints = new Image[points.Length];

            GameObject pointsHolder = new GameObject("Points");
            pointsHolder.transform.SetParent(transform);
            // As the last sibling, the holder draws above the earlier UI children of this object.
            pointsHolder.transform.SetAsLastSibling();
            pointsHolder.transform.localScale = Vector3.one;

            for (int i = 0; i < points.Length; i++)
            {
                GameObject pointObj = new GameObject("Point_" + i) { transform = { parent = pointsHolder.transform } };
                pointObj.transform.localScale = Vector3.one;
                RectTransform tr = pointObj.AddComponent<RectTransform>();
                tr.sizeDelta = new Vector2(20, 20);
                tr.anchorMax = new Vector2(0.5f, 0.5f);
                tr.anchorMin = new Vector2(0.5f, 0.5f);
                // Generate returned world positions taken from the limit transforms, so the world
                // position is set here.
                pointObj.transform.position = points[i];
                Image point = pointObj.AddComponent<Image>();
                _sliderPoints[i] = point;
                // With raycastTarget off, the preview dots do not block pointer input to the UI
                // beneath them.
                point.raycastTarget = false;

                point.sprite = _pointImage;
                point.color = _activePointColor;
            }
        }
    }
}
