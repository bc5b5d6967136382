/*
 * Stretches and rotates a line image so that it joins this widget to another transform, reading
 * both positions at the end of the first frame; without a target the component removes itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DotsConexion : MonoBehaviour
{
    [SerializeField] private Image _lineSquare;
    [SerializeField] private Transform _transformDot;

    public Transform TransformDot
    {
        // Must be set before Start runs, because Start checks it only once.
        set => _transformDot = value;
    }

    private void Start()
    {
        if (_transformDot != null)
        {
            StartCoroutine(SetLineAfterFrame());
        }
        else
        {
            Destroy(this);
        }
    }
    
    private IEnumerator SetLineAfterFrame()
    {
        yield return new WaitForEndOfFrame();
        var widgetTransform = transform;
        var lineTransform = _lineSquare.transform;
        
        lineTransform.position = _transformDot.position + (widgetTransform.position - _transformDot.position) / 2;
        // Length is the world distance between the two points times 108; height is a fixed 5.
        _lineSquare.rectTransform.sizeDelta = new Vector2((widgetTransform.position - _transformDot.position).magnitude * 108, 5);
        // Vector2.Angle is unsigned (0 to 180 from the left), so the sign is set below, and a
        // widget above the dot makes it negative.
        var angle = Vector2.Angle((widgetTransform.position - _transformDot.position), Vector2.left);
        if (widgetTransform.position.y > _transformDot.position.y)
        {
            angle = -angle;
        }

        lineTransform.localRotation = Quaternion.Euler(0, 0, angle);
    }
}
