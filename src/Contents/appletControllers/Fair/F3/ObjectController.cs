/*
 * Holds references to one created object's images and drag component, together with the shape,
 * patterns and colors it carries. It has no logic of its own; its members are public for other
 * code to read and set.
 */
using System.Collections.Generic;
using Contents.Tools;
using MyBox;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.AppletControllers.Fair.F3
{
    public class ObjectController : MonoBehaviour
    {
        [SerializeField] private Transform _position;
        /// <summary>
        /// Four shape images and four shadow images, matching the four shape images held by
        /// ObjectMachineController and BoxController.
        /// </summary>
        [SerializeField] private Image _shapeImage1;
        [SerializeField] private Image _shapeImage2;
        [SerializeField] private Image _shapeImage3;
        [SerializeField] private Image _shapeImage4;
        [SerializeField] private Image _shapeImageShadow1;
        [SerializeField] private Image _shapeImageShadow2;
        [SerializeField] private Image _shapeImageShadow3;
        [SerializeField] private Image _shapeImageShadow4;
        [SerializeField] private Image[] _layersImages;
        [SerializeField] private ProDraggable _drag;

        public Elements.Objects shape;
        /// <summary>
        /// These are lists rather than single values, so one object can carry several patterns and
        /// colors. LayersImages has no fixed link to their counts here.
        /// </summary>
        public List<Elements.Patterns> patterns;
        public List<Elements.Colors> colors;


        public Transform Position => _position;

        public Image ShapeImage1 => _shapeImage1;
        public Image ShapeImage2 => _shapeImage2;
        public Image ShapeImage3 => _shapeImage3;
        public Image ShapeImage4 => _shapeImage4;

        public Image ShapeImageShadow1 => _shapeImageShadow1;
        public Image ShapeImageShadow2 => _shapeImageShadow2;
        public Image ShapeImageShadow3 => _shapeImageShadow3;
        public Image ShapeImageShadow4 => _shapeImageShadow4;

        public Image[] LayersImages => _layersImages;

        public ProDraggable Drag => _drag;
    }
}
