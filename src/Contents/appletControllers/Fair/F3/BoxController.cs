/*
 * Holds a box's display images and the shape, patterns and colors it carries. It reacts to 2D
 * trigger overlaps by setting objectOver and expanding or shrinking the box through its animator.
 */
using System.Collections.Generic;
using Contents.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.Fair.F3
{
    public class BoxController : MonoBehaviour
    {
        [SerializeField] private GameObject _boxContainer;
        [SerializeField] private Image _shapeImage1;
        [SerializeField] private Image _shapeImage2;
        [SerializeField] private Image _shapeImage3;
        [SerializeField] private Image _shapeImage4;
        [SerializeField] private Image[] _layersImages;
        [SerializeField] private AnimatorBox _animator;

        public Elements.Objects shape;
        public List<Elements.Patterns> patterns;
        public List<Elements.Colors> colors;
        public bool objectOver;
        public bool closed;


        public GameObject BoxContainer => _boxContainer;

        public Image ShapeImage1 => _shapeImage1;
        public Image ShapeImage2 => _shapeImage2;
        public Image ShapeImage3 => _shapeImage3;
        public Image ShapeImage4 => _shapeImage4;
        public Image[] LayersImages => _layersImages;

        public AnimatorBox Animator => _animator;


        /// <summary>
        /// Any collider entering sets objectOver and calls ExpandBox(true), and any exit reverses
        /// both. The flag therefore reflects only the latest enter or exit event.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collision)
        {
            objectOver = true;
            Animator.ExpandBox(true);
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            objectOver = false;
            Animator.ExpandBox(false);
        }
    }
}
