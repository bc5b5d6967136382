/*
 * Lets the player step through a list of shape options with previous and next buttons, showing the
 * chosen shape's sprite and tint on four images through Elements. GetShape reports the current
 * choice. The index wraps at both ends, and objectOptions is public and only cleared here, by
 * ResetObjectMachine.
 */
using System.Collections.Generic;
using MyBox;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.Fair.F3
{
    public class ObjectMachineController : MonoBehaviour
    {
        [SerializeField] private Image _shapeImage1;
        [SerializeField] private Image _shapeImage2;
        [SerializeField] private Image _shapeImage3;
        [SerializeField] private Image _shapeImage4;
        [SerializeField] private Button _previousShapeButton;
        [SerializeField] private Button _nextShapeButton;
        [SerializeField] private Button _createObjectButton;
        [SerializeField] private AnimatorObjectMachineAndObject _animator;
        [SerializeField] private Elements _elements;
        [SerializeField] private AudioSource _objectSelectorButtonFX;


        /// <summary>
        /// Needs at least one option before any click or GetShape call, since each of these indexes
        /// the list by currentOption.
        /// </summary>
        public List<Elements.Objects> objectOptions;

        /// <summary>
        /// Index into objectOptions. It starts at 0 and stays within 0 to Count - 1 as long as the
        /// list is not shrunk.
        /// </summary>
        int currentOption;


        public Image ShapeImage1 => _shapeImage1;
        public Image ShapeImage2 => _shapeImage2;
        public Image ShapeImage3 => _shapeImage3;
        public Image ShapeImage4 => _shapeImage4;
        public Button PreviousShapeButton => _previousShapeButton;
        public Button NextShapeButton => _nextShapeButton;
        public Button CreateObjectButton => _createObjectButton;
        public AnimatorObjectMachineAndObject Animator => _animator;
        public AudioSource ObjectSelectorButtonFX => _objectSelectorButtonFX;
        

        #region Methods
        public void NextObjectButtonOnClick()
        {
            // Wraps past the end: with three options, index 2 becomes 0.
            currentOption++;

            if (currentOption >= objectOptions.Count)
            {
                currentOption = 0;
            }

            ObjectSelectorButtonFX.Play();

            // All four images get the same sprite and tint from Elements, looked up by the shape's
            // enum value.
            ShapeImage1.sprite = _elements.GetObjectImage(objectOptions[currentOption]);
            ShapeImage2.sprite = _elements.GetObjectImage(objectOptions[currentOption]);
            ShapeImage3.sprite = _elements.GetObjectImage(objectOptions[currentOption]);
            ShapeImage4.sprite = _elements.GetObjectImage(objectOptions[currentOption]);

            ShapeImage1.color = _elements.GetObjectImageColor(objectOptions[currentOption]);
            ShapeImage2.color = _elements.GetObjectImageColor(objectOptions[currentOption]);
            ShapeImage3.color = _elements.GetObjectImageColor(objectOptions[currentOption]);
            ShapeImage4.color = _elements.GetObjectImageColor(objectOptions[currentOption]);
        }

        public void PreviousObjectButtonOnClick()
        {
            // Wraps past the start: with three options, index 0 becomes 2.
            currentOption -= 1;

            if (currentOption < 0)
            {
                currentOption = objectOptions.Count - 1;
            }

            ObjectSelectorButtonFX.Play();

            ShapeImage1.sprite = _elements.GetObjectImage(objectOptions[currentOption]);
            ShapeImage2.sprite = _elements.GetObjectImage(objectOptions[currentOption]);
            ShapeImage3.sprite = _elements.GetObjectImage(objectOptions[currentOption]);
            ShapeImage4.sprite = _elements.GetObjectImage(objectOptions[currentOption]);

            ShapeImage1.color = _elements.GetObjectImageColor(objectOptions[currentOption]);
            ShapeImage2.color = _elements.GetObjectImageColor(objectOptions[currentOption]);
            ShapeImage3.color = _elements.GetObjectImageColor(objectOptions[currentOption]);
            ShapeImage4.color = _elements.GetObjectImageColor(objectOptions[currentOption]);
        }

        /// <summary>
        /// Resets the index along with clearing the list, so a refilled list starts from its first
        /// option. The displayed images are left as they are.
        /// </summary>
        public void ResetObjectMachine()
        {
            currentOption = 0;
            objectOptions.Clear();
        }

        public Elements.Objects GetShape()
        {
            return objectOptions[currentOption];
        }
        #endregion
    }
}
