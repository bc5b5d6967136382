/*
 * Exposes the brush's serialized transform, image and GameObject, so MTFigure can pass the
 * transform to the trace input, fade the image and show or hide the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.MotorTrace
{
    public class TraceBrushJallevia : MonoBehaviour
    {
        [SerializeField] private Transform _transform;
        [SerializeField] private Image _image;
        [SerializeField] private GameObject _gameObject;

        public Transform Transform => _transform;
        public Image Image => _image;
        public GameObject GameObject => _gameObject;
    }
}
