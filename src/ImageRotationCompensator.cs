/*
 * Draws the angle at this object's position between two neighbouring points as a radial-filled
 * image with a rounded degree label. On each physics step, FixedUpdate reads the second and third
 * entries of Points and computes a 0–360 angle from this position towards them. That angle becomes
 * the image's fill fraction. Unless the points are collinear, the object is also rotated so its up
 * axis faces the right point. Awake replaces Points with three null slots, so the array must be
 * filled through the setter afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Contents.Widgets.Geopla.Shape;
using TMPro;

public class ImageRotationCompensator : MonoBehaviour
{
    private bool _isNotLine = false;
    private bool _swappedAngle = false;
    [SerializeField] private List<GPVertex> _shapePoints;

    [Header("Image for the angle. MUST BE: ImageType Filled + Radial360 + Top.")]
    [SerializeField] private Image _imageRadialFill = null;
    [SerializeField] private bool _useAngleImage = true;
    [Header("Must be of size 3.")]
    [SerializeField] private Transform[] _points;
    [SerializeField] private Transform _centerOfTriangle = null;
    [SerializeField] private TextMeshProUGUI _angleText;

    [Header("Serialized only for debbuging.")]
    [SerializeField] private GPVector2 _rootShapePoint;

    public Transform[] Points
    {
        get => _points;
        set => _points = value;
    }

    public GPVector2 RootShapePoint
    {
        get => _rootShapePoint;
        set => _rootShapePoint = value;
    }

    /// <summary>
    /// The rotation step runs only when CalculateAngleBetweenPoints reports a non-degenerate angle,
    /// which it also stores in _isNotLine.
    /// </summary>
    public void UpdateAngleSprite(Vector3 leftPoint, Vector3 rightPoint)
    {
        float angleValue;
        _isNotLine = CalculateAngleBetweenPoints(leftPoint, rightPoint, out angleValue);
        UpdateFillAmountBasedOnAngle(angleValue);
        if (_isNotLine)
        {
            UpdateRotationToCenter(rightPoint);
        }
    }

    /// <summary>
    /// Maps 0–360 degrees linearly to a 0–1 fill; for example, 90 degrees gives 0.25.
    /// </summary>
    public void UpdateFillAmountBasedOnAngle(float angle)
    {
        float fillAmount = Remap(angle, 0, 360, 0, 1);
        _imageRadialFill.fillAmount = fillAmount;
    }

    public bool CalculateAngleBetweenPoints(Vector3 leftPoint, Vector3 rightPoint, out float angleAtPoint)
    {
        var from = transform.position - leftPoint;
        var to = transform.position - rightPoint;
        angleAtPoint = CalculateAngle(from, to);
        _angleText.text = Mathf.RoundToInt(angleAtPoint).ToString();
        // The label sits AngleTextOffset units above the pivot, rotated about z by half the
        // measured angle. Its world rotation is then zeroed so the text stays upright.
        var labelOffset = new Vector2(0, GPShapeAngleManager.AngleTextOffset);
        labelOffset = Quaternion.AngleAxis(angleAtPoint / 2, new Vector3(0,0,1)) * labelOffset;
        _angleText.transform.localPosition = labelOffset;
        _angleText.transform.eulerAngles = Vector3.zero;
        // Only 0, 180 and 360 count as degenerate. CalculateAngle returns 360 rather than 0 for
        // identical directions, so all cases are covered.
        if ((angleAtPoint != 180) && (angleAtPoint != 0) && (angleAtPoint != 360) )
        {
            _imageRadialFill.enabled = _useAngleImage;
            _angleText.enabled = _useAngleImage;
            return true;
        }
        // In the degenerate case only the image is hidden; the label keeps whatever enabled state
        // it had.
        _imageRadialFill.enabled = false;
        return false;
    }

    public void UpdateRotationToCenter(Vector3 rightPoint)
    {
        transform.up = rightPoint - this.transform.position;
        // Keeps only the z rotation, dropping any x or y tilt that setting transform.up may
        // introduce.
        transform.rotation = Quaternion.Euler(0, 0, transform.rotation.eulerAngles.z);
    }

    private void Awake()
    {
        _shapePoints = new List<GPVertex>();
        _points = new Transform[3];
    }

    private void FixedUpdate()
    {
        // Points[0] is not read here. When either neighbour is missing, the fill is cleared to 0.
        if (Points[1] != null && Points[2] != null)
        {
            UpdateAngleSprite(Points[1].position, Points[2].position);
        }
        else
        {
            UpdateFillAmountBasedOnAngle(0);
        }
    }

    /// <summary>
    /// Calculates a value mapped to another linear scale.
    /// https://gamedev.stackexchange.com/questions/33441/how-to-convert-a-number-from-one-min-max-set-to-another-min-max-set
    /// </summary>
    /// <returns>Returns the value mapped to the target scale.</returns>
    private float Remap(float value, float from1, float to1, float from2, float to2)
    {
        return (((value - from1) / (to1 - from1)) * (to2 - from2)) + from2;
    }

    /// <summary>
    /// Calculates the angle on a direction to the a destination. Returns angle
    /// between 0 and 360.
    /// </summary>
    /// <returns>float angle between 0 and 360</returns>
    private float CalculateAngle(Vector3 from, Vector3 to)
    {
        // Vector3.Angle is unsigned, 0–180, and the z sign of the cross product picks the side.
        // Example: from (1,0,0) to (0,1,0) gives 90 with sign +1, so signedAngle is -90 and the
        // result is 270. With the vectors swapped, the result is 90. For parallel vectors
        // Mathf.Sign(0) is 1, so 0 becomes 360.
        float angle = Vector3.Angle(from, to);
        float sign = Mathf.Sign(Vector3.Dot(Vector3.forward, Vector3.Cross(from, to)));
        float signedAngle = angle * (-1 * sign);
        if (signedAngle <= 0)
        {
            return 360f + signedAngle;
        }
        return signedAngle;
    }
}
