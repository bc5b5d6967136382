/*
 * Shared machinery for point-layout generators: each subclass supplies only Generate, which turns
 * two bounds transforms and a row and column count into world positions. SetGrid runs Generate
 * against the bounds held by GPGridController.Instance, hands the result to it, and can hide this
 * panel. When a size selector is assigned, Start fills it with preview dots from the same Generate
 * and colours them by the selected area. It keeps the size label current while selecting. On
 * release it turns the selected ratio into rows and columns, applies the grid and raises OnUse.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace Contents.Widgets.Geopla.GridGenerators
{
    public abstract class GPGridGenerator : MonoBehaviour
    {
        [SerializeField]
        protected TextMeshProUGUI _sizeField;

        [SerializeField]
        protected GPSizeSelector _sizeSelector;

        [SerializeField]
        protected Sprite _pointImage;

        [SerializeField]
        private Image _pointPrefab;

        [SerializeField]
        protected Color _activePointColor;

        [SerializeField]
        protected Color _disactivePointColor;

        /// <summary>
        /// These are the preview dots inside the size selector, created once by
        /// CreateSelectorPoints; they stay null until then, and ComputePointsColor checks for that.
        /// </summary>
        private Image[] _selectorPoints;

        /// <summary>
        /// x holds the columns and y the rows of the last SetGrid request.
        /// </summary>
        private Vector2 _gridBounds;

        public delegate void VoidDelegate ();

        public event VoidDelegate OnUse;

        public Vector2 GridBounds
        {
            get
            {
                return _gridBounds;
            }
        }

        public abstract Vector2[] Generate
            (Transform minBounds, Transform maxBounds, int maxRows, int maxColumns);

        /// <summary>
        /// Does nothing when no grid controller exists. The counts are stored in GridBounds before
        /// Generate runs, so they are updated even when Generate returns null and nothing is
        /// applied.
        /// </summary>
        public void SetGrid(int rows, int columns, bool autoClose = true)
        {
            if (GPGridController.Instance != null)
            {
                Transform minBounds = GPGridController.Instance.GridBounds[0];
                Transform maxBounds = GPGridController.Instance.GridBounds[1];
                _gridBounds.x = columns;
                _gridBounds.y = rows;
                Vector2[] positions = Generate(minBounds, maxBounds, rows, columns);
                if (positions == null)
                {
                    return;
                }

                GPGridController.Instance.Set(positions, new Vector2(columns, rows), this);

                if (autoClose)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public void Start()
        {
            if (_sizeSelector != null)
            {
                // The dots must exist before ComputePointsColor, which skips colouring while
                // _selectorPoints is null.
                CreateSelectorPoints();
                _sizeSelector.UpdateSize();
                ComputePointsColor();
                UpdateSizeField();

                // Anonymous handlers cannot be unsubscribed later, so each run of Start adds
                // another pair.
                _sizeSelector.OnIsSelecting += delegate
                {
                    ComputePointsColor();
                    UpdateSizeField();
                };

                _sizeSelector.OnSelectedEnd += delegate
                {
                    UpdateSizeField();
                    ComputePointsColor();
                    // Ratios are truncated: a ratio of 0.5 with 9 max columns gives (int)4.5 = 4
                    // columns.
                    int maxColumns = (int)(_sizeSelector.SelectedRatio.x * _sizeSelector.MaxColumns);
                    int maxRows = (int)(_sizeSelector.SelectedRatio.y * _sizeSelector.MaxRows);
                    SetGrid(maxRows, maxColumns);
                    Use();
                };
                UpdateSizeField();
            }
        }

        protected void Use()
        {
            // Raising an event with no subscribers would throw, which is why the null check is
            // here.
            if (OnUse != null)
            {
                OnUse();
            }
        }

        protected void CreateSelectorPoints()
        {
            // The dots are built only once; later calls keep the existing dots even if the
            // selector limits change.
            if (_selectorPoints == null)
            {
                Vector2[] points = Generate(
                    _sizeSelector.MinLimit,
                    _sizeSelector.MaxLimit,
                    _sizeSelector.MaxRows,
                    _sizeSelector.MaxColumns
                );

                _selectorPoints = new Image[points.Length];

                for (int i = 0; i < points.Length; i++)
                {
                    // Each dot is a copy of the template image under the same parent. It is
                    // switched on explicitly so it shows even if the template is inactive.
                    Image point = Instantiate(_pointPrefab, _pointPrefab.transform.parent);
                    point.gameObject.SetActive(true);
                    Vector3 position = points[i];
                    // Only x and y come from Generate; z is taken from the template so the copies
                    // sit in its plane.
                    position.z = _pointPrefab.transform.position.z;
                    point.transform.position = position;

                    _selectorPoints[i] = point;
                    point.color = _disactivePointColor;
                }
            }
        }

        private void ComputePointsColor()
        {
            if (_selectorPoints != null && _sizeSelector != null)
            {
                // The selection rectangle hangs down from (MinLimit x, MaxLimit y) by the
                // selector's unscaled size. For example, MinLimit.x 0, MaxLimit.y 100 and size
                // (40, 30) give x 0..40 and y 70..100.
                Rect bounds = new Rect
                (
                    new Vector2
                    (
                        _sizeSelector.MinLimit.position.x,
                        _sizeSelector.MaxLimit.position.y - _sizeSelector.UnscaledSizeDelta.y
                    ),
                        _sizeSelector.UnscaledSizeDelta
                );

                for (int i = 0; i < _selectorPoints.Length; i++)
                {
                    // Rect.Contains uses only the x and y of each dot's world position; dots
                    // inside get the active colour and the rest the inactive one.
                    _selectorPoints[i].color =
                        bounds.Contains(_selectorPoints[i].rectTransform.position) ?
                        _activePointColor :
                        _disactivePointColor;
                }
            }
        }

        protected virtual void UpdateSizeField()
        {
            if (_sizeSelector != null)
            {
                string msg = string.Empty;
                // Two-dimensional selectors show columns X rows; for example, ratio (0.5, 1) on 9
                // by 9 gives 4 X 9.
                if (_sizeSelector.MaxRows > 1 && _sizeSelector.MaxColumns > 1)
                {
                    msg = (int)(_sizeSelector.SelectedRatio.x * _sizeSelector.MaxColumns) + " X " +
                            (int)(_sizeSelector.SelectedRatio.y * _sizeSelector.MaxRows);
                }
                else
                {
                    // With a single column only the row count is shown, as in the triangular 1 by
                    // 8 setup, where ratio y 0.5 gives 4; otherwise the column count is shown.
                    msg =
                        _sizeSelector.MaxColumns == 1 ?
                            ((int)(_sizeSelector.SelectedRatio.y * _sizeSelector.MaxRows)).ToString() :
                            ((int)(_sizeSelector.MaxColumns * _sizeSelector.SelectedRatio.x)).ToString();
                }

                _sizeField.text = msg;
            }
        }
    }
}
