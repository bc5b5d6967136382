/*
 * Fits a parabola y = Ax² + Bx + C through a start point, an end point and a point halfway between
 * them in x at a chosen height, then samples it into a UILineRenderer and places an arrow at the
 * far end. The three-point SetParable solves for the coefficients and sets _isSet, and
 * DrawCoroutine produces points only once that flag is true. Draw and DrawAnimated share one
 * coroutine handle, stop any run already going, and expose it through IsAnimating. A finished run
 * with a nonzero per-point delay raises OnAnimationEnded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;

[RequireComponent(typeof(UILineRenderer))]
public class Bezier : MonoBehaviour
{
    /// <summary>
    /// Subscribers receive the Bezier that finished; it is raised only when the per-point delay
    /// (duration / resolution) is not zero.
    /// </summary>
    public delegate void BezierDelegate(Bezier bezier);
    public event BezierDelegate OnAnimationEnded;
    #region Public variables

    #endregion

    #region Private variables
    /// <summary>
    /// Hidden in Awake and DestroyLine; shown and rotated at the end of a draw that produced at
    /// least two points.
    /// </summary>
    [SerializeField] RectTransform _arrowExtreme;

    private Vector3 _startPoint = Vector3.zero;
    private Vector3 _endPoint = Vector3.zero;

    [SerializeField] private UILineRenderer _lineRenderer;
    private ParableParameters _parameters;

    private Vector2[] _positions;

    /// <summary>
    /// Set only by the three-point SetParable; while false DrawCoroutine draws nothing and just
    /// clears the handle.
    /// </summary>
    private bool _isSet;
    #endregion

    #region Getters/Setters
    /// <summary>
    /// Coincident points give none. Only x decides the rest, so a vertical pair (same x, different
    /// y) reports right.
    /// </summary>
    public GestureController.Direction Direction
    {
        get
        {
            if (_startPoint == _endPoint) return GestureController.Direction.none;
            if (_startPoint.x > _endPoint.x) return GestureController.Direction.left;
            return GestureController.Direction.right;
        }
    }

    /// <summary>
    /// The handle is nulled at the end of DrawCoroutine. A zero-duration Draw finishes inside
    /// StartCoroutine, so this is already false when Draw returns.
    /// </summary>
    public bool IsAnimating { get { return _drawCoroutine != null; } }

    public Material LineMaterial
    {
        get { return _lineRenderer.material; }
        set { _lineRenderer.material = value; }
    }

    /// <summary>
    /// Indexes the world-space samples by half the renderer's point count; with 41 points that is
    /// index 20, the sample at the middle x.
    /// </summary>
    public Vector2 MiddlePosition { get { if (_positions == null || _positions.Length == 0) return Vector2.zero; return _positions[_lineRenderer.Points.Length / 2]; } }
    public Vector2 EndPoint { get { return _endPoint; } }
    public Vector3 StartPoint { get { return _startPoint; } }
    #endregion

    #region Events Functions
    void Awake()
    {
        _lineRenderer = GetComponent<UILineRenderer>();
        if (_arrowExtreme)
            _arrowExtreme.gameObject.SetActive(false);
    }
    #endregion

    #region Private Functions
    #endregion

    #region Public Functions
    /// <summary>
    /// Row i of the matrix is [x², x, 1] for p1, the midpoint and p2, and column 3 of res holds
    /// their y values. The inverse times res leaves A, B, C in column 3. The identity start keeps
    /// element [3,3] at 1, so the inverse exists when p1.x differs from p2.x. Example: p1 (0,0), p2
    /// (2,0), pY 1 gives A = -1, B = 2, C = 0, so y(1) = 1.
    /// </summary>
    public void SetParable(Vector3 p1, Vector3 p2, float pY)
    {
        this._startPoint = p1;
        this._endPoint = p2;

        Vector3 middlePoint = new Vector3(p1.x + ((p2.x - p1.x) / 2), pY, p1.z);

        Matrix4x4 first = Matrix4x4.identity;
        //Line 1
        first[0, 0] = Mathf.Pow(p1.x, 2);
        first[0, 1] = p1.x;
        first[0, 2] = 1;
        //Line 2
        first[1, 0] = Mathf.Pow(middlePoint.x, 2);
        first[1, 1] = middlePoint.x;
        first[1, 2] = 1;
        //Line 3
        first[2, 0] = Mathf.Pow(p2.x, 2);
        first[2, 1] = p2.x;
        first[2, 2] = 1;

        Matrix4x4 res = Matrix4x4.zero;
        res[1, 3] = middlePoint.y;
        res[0, 3] = StartPoint.y;
        res[2, 3] = EndPoint.y;

        Matrix4x4 finalResult = first.inverse * res;

        _parameters = new ParableParameters(finalResult[0, 3], finalResult[1, 3], finalResult[2, 3]);
        _isSet = true;
    }

    /// <summary>
    /// Leaves one default point in the renderer.
    /// </summary>
    public void DestroyLine()
    {
        if (_arrowExtreme != null)
            _arrowExtreme.gameObject.SetActive(false);
        _lineRenderer.Points = new Vector2[1];
    }

    /// <summary>
    /// Replaces only the coefficients; the endpoints and _isSet keep their earlier values, so
    /// sampling still spans the old start to end.
    /// </summary>
    public void SetParable(ParableParameters parableParameters)
    {
        this._parameters = parableParameters;
    }

    /// <summary>
    /// A zero duration gives no delay between points, so the whole line and the arrow are placed in
    /// one pass.
    /// </summary>
    public void Draw(int resolution = 41)
    {
        if (_drawCoroutine != null) StopCoroutine(_drawCoroutine);
        _drawCoroutine = DrawCoroutine(0, resolution);
        StartCoroutine(_drawCoroutine);
    }

    public void DrawAnimated(float animationDuration = 0.25f, int resolution = 41)
    {
        if (_drawCoroutine != null) StopCoroutine(_drawCoroutine);
        _drawCoroutine = DrawCoroutine(animationDuration, resolution);
        StartCoroutine(_drawCoroutine);
    }

    IEnumerator _drawCoroutine;

    /// <summary>
    /// Samples resolution points evenly from start x to end x inclusive. World positions go to
    /// _positions, and local ones (relative to this transform) go to the renderer.
    /// </summary>
    IEnumerator DrawCoroutine(float duration, int resolution)
    {
        if (_isSet)
        {
            List<Vector2> localPoints = new List<Vector2>();
            List<Vector2> worldPoints = new List<Vector2>();
            // Example: start x 0, end x 2, resolution 41 gives a step of 0.05.
            float additive = (EndPoint.x - StartPoint.x) / (resolution - 1);
            float pX = StartPoint.x;
            // Example: the defaults 0.25 s and 41 points give about 0.0061 s per point.
            float secondPerPoint = duration / resolution;
            for (int i = 0; i < resolution; i++)
            {
                Vector3 targetPoint = new Vector3(pX, GetPointY(pX), 0);
                worldPoints.Add(targetPoint);
                localPoints.Add(transform.InverseTransformPoint(targetPoint));
                pX += additive;
                // Pushing points after each wait makes the line grow during the animation.
                if (secondPerPoint > 0)
                {
                    yield return new WaitForSeconds(secondPerPoint);
                    _lineRenderer.Points = localPoints.ToArray();
                }

                //Show the line at the beginning
                if (i == 0) _lineRenderer.enabled = true;
            }
            _positions = worldPoints.ToArray();

            // Needed for zero-duration draws, which never update the renderer inside the loop.
            _lineRenderer.Points = localPoints.ToArray();

            //Show the arrow at the end & set the dotted line at the end
            if (_arrowExtreme != null && _positions.Length > 1)
            {
                _arrowExtreme.gameObject.SetActive(true);
                // With more than two samples the arrow sits on the second-to-last point.
                Vector3 at = _positions.Length > 2 ? _positions[_positions.Length - 2] : _positions[_positions.Length - 1];
                at.z = transform.position.z;
                _arrowExtreme.transform.position = at;

                Vector2 direction = _positions[_positions.Length - 1] - _positions[_positions.Length - 2];

                // Vector2.Angle returns 0–180 unsigned, so the sign comes from whether the last
                // segment descends. The -90 turns the arrow to lie along that segment. Example: a
                // segment going down-right at 45° gives -45, so the z rotation is -135.
                float sign = (_positions[_positions.Length - 1].y < _positions[_positions.Length - 2].y) ? -1.0f : 1.0f;

                float angle = Vector2.Angle(Vector2.right, direction) * sign;

                _arrowExtreme.localEulerAngles = new Vector3(0, 0, angle - 90);
            }

            //IF it's not a direct set, invoke the animation-ended event
            if (secondPerPoint != 0 && OnAnimationEnded != null) OnAnimationEnded(this);
        }
        _drawCoroutine = null;

    }

    #endregion

    #region Protected Functions

    #endregion

    #region MonoBehaviour Functions

    #endregion

    #region Private Functions
    /// <summary>
    /// Returns the vertex x, -B / (2A), from the coefficients alone.
    /// </summary>
    float GetPointX(float pY)
    {
        return -_parameters.B / (2 * _parameters.A);
    }

    float GetPointY(float pX)
    {
        return pX * pX * _parameters.A + _parameters.B * pX + _parameters.C;
    }
    #endregion

    #region Public Functions

    #endregion
    #region Inner Types
    /// <summary>
    /// Coefficient set that can only be written through the constructor.
    /// </summary>
    public struct ParableParameters
    {
        public ParableParameters(float a, float b, float c)
        {
            A = a;
            B = b;
            C = c;
        }

        /// <summary>
        /// Y = Ax^2 + Bx + C;
        /// </summary>
        public float A { get; private set; }
        /// <summary>
        /// Y = Ax^2 + Bx + C;
        /// </summary>
        public float B { get; private set; }
        /// <summary>
        /// Y = Ax^2 + Bx + C;
        /// </summary>
        public float C { get; private set; }
    }
    #endregion
}
