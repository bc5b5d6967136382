/*
 * Runs two independent selectors on the painter, one for pattern options and one for color
 * options. Each has wrapping previous and next buttons and its own click sound. Patterns update
 * one image's sprite and z rotation from Elements, while colors tint two images with a partly
 * transparent color. GetPattern and GetColor return the current choices, and ResetPainter empties
 * both lists and zeroes their indices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.Fair.F3
{
    public class PainterController : MonoBehaviour
    {
        [SerializeField] private Image _patternImage;
        [SerializeField] private Button _previousPatternButton;
        [SerializeField] private Button _nextPatternButton;
        [SerializeField] private Image _colorImage;
        [SerializeField] private Image _colorImage2;
        [SerializeField] private Button _previousColorButton;
        [SerializeField] private Button _nextColorButton;
        [SerializeField] private ParticleSystem _painterSmoke;
        [SerializeField] private Transform _stopPosition;
        [SerializeField] private AnimatorPainter _animator;
        [SerializeField] private Elements _elements;
        [SerializeField] private AudioSource _patternButtonFX;
        [SerializeField] private AudioSource _colorButtonFX;


        /// <summary>
        /// Each list needs at least one entry before its buttons or getter are used, since they
        /// index it directly.
        /// </summary>
        public List<Elements.Patterns> patternOptions;
        public List<Elements.Colors> colorOptions;

        /// <summary>
        /// Indices into patternOptions and colorOptions; they move separately.
        /// </summary>
        int currentPatternOption;
        int currentColorOption;


        public Image PatternImage => _patternImage;
        public Button PreviousPatternButton => _previousPatternButton;
        public Button NextPatternButton => _nextPatternButton;
        public Image ColorImage => _colorImage;
        public Image ColorImage2 => _colorImage2;
        public Button PreviousColorButton => _previousColorButton;
        public Button NextColorButton => _nextColorButton;
        public ParticleSystem PainterSmoke => _painterSmoke;
        public Transform StopPosition => _stopPosition;
        public AnimatorPainter Animator => _animator;
        public AudioSource PatternButtonFX => _patternButtonFX;
        public AudioSource ColorButtonFX => _colorButtonFX;



        #region Methods
        public void NextPatternButtonOnClick()
        {
            currentPatternOption++;

            // With four patterns, index 3 wraps to 0. Previous below does the reverse, 0 to 3.
            if (currentPatternOption >= patternOptions.Count)
            {
                currentPatternOption = 0;
            }

            PatternButtonFX.Play();

            PatternImage.sprite = _elements.GetPatternImage(patternOptions[currentPatternOption]);
            // Sets an absolute z rotation rather than adding to the current one, using the angle
            // Elements gives: -90 degrees for pattern3, and 0 for patterns with no listed angle.
            PatternImage.gameObject.transform.rotation = Quaternion.Euler(0, 0, _elements.GetPatternRotation(patternOptions[currentPatternOption]));
        }

        public void PreviousPatternButtonOnClick()
        {
            currentPatternOption -= 1;

            if (currentPatternOption < 0)
            {
                currentPatternOption = patternOptions.Count - 1;
            }

            PatternButtonFX.Play();

            PatternImage.sprite = _elements.GetPatternImage(patternOptions[currentPatternOption]);
            PatternImage.gameObject.transform.rotation = Quaternion.Euler(0, 0, _elements.GetPatternRotation(patternOptions[currentPatternOption]));
        }

        public void NextColorButtonOnClick()
        {
            currentColorOption++;

            // With two colors, index 1 wraps to 0.
            if (currentColorOption >= colorOptions.Count)
            {
                currentColorOption = 0;
            }

            ColorButtonFX.Play();

            // Alpha 160 out of 255 leaves the color about 63% opaque, and both images always
            // receive the same color.
            ColorImage.color = _elements.GetPatternColor(colorOptions[currentColorOption], 160);
            ColorImage2.color = _elements.GetPatternColor(colorOptions[currentColorOption], 160);
        }

        public void PreviousColorButtonOnClick()
        {
            currentColorOption -= 1;

            if (currentColorOption < 0)
            {
                currentColorOption = colorOptions.Count - 1;
            }

            ColorButtonFX.Play();

            ColorImage.color = _elements.GetPatternColor(colorOptions[currentColorOption], 160);
            ColorImage2.color = _elements.GetPatternColor(colorOptions[currentColorOption], 160);
        }

        /// <summary>
        /// Clears both lists and zeroes both indices, but leaves the displayed sprite, rotation and
        /// colors untouched.
        /// </summary>
        public void ResetPainter()
        {
            currentPatternOption = 0;
            currentColorOption = 0;
            patternOptions.Clear();
            colorOptions.Clear();
        }

        public Elements.Patterns GetPattern()
        {
            return patternOptions[currentPatternOption];
        }

        public Elements.Colors GetColor()
        {
            return colorOptions[currentColorOption];
        }
        #endregion
    }
}
