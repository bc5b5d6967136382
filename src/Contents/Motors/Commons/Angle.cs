/*
 * Drives one angle display: a rotating line, a radial fill or a right-angle marker, a label,
 * optional reference lines and a choice of line style. SetAngle rotates the line, stores the angle
 * as an integer and picks which of the two images shows, in the given color. LerpToAngle runs a
 * coroutine that calls SetAngle every frame. It starts from the stored AngleValue and ends on the
 * target.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Contents.Motors.Commons
{
    [Serializable]
    public class Angle : MonoBehaviour
    {
        #region CONSTANT VARIABLES
        public const char                                           DEGREE_SYMBOL                       = '°';
        #endregion
        #region EXPOSED VARIABLES
        [SerializeField] private RectTransform                      _angleLine;
        /// <summary>
        /// Indexed by the numeric LineType value, so it needs one entry per enum member, in the
        /// order NONE, FULL, DISC.
        /// </summary>
        [SerializeField] private GameObject[]                       _linesList;
        [SerializeField] private Image                              _angleImage;
        [SerializeField] private Image                              _angleRectImage;
        [SerializeField] private Transform                          _geometryContainer;
        [SerializeField] private TextMeshProUGUI                    _angleText;
        [SerializeField] private GameObject                         _referenceLines;
        [SerializeField] private GameObject                         _referenceAxisValues;
        #endregion
        #region PROPERTIES
        public int                                                  AngleValue                          { get; private set; }
        #endregion
        #region VARIABLES
        private LineType                                            _lineType;
        #endregion
        #region ENUMERATORS
        [Serializable]
        public enum LineType
        {
            NONE,
            FULL, 
            DISC
        }
        #endregion

        /// <summary>
        /// Linear remap with no clamping. SetAngle maps 0–360 onto 0–1, so 90 gives 0.25 and 45
        /// gives 0.125.
        /// </summary>
        private float MapAngle(float angle,float range1min, float range1max, float range2min, float range2max)
        {
            return (angle - range1min) / (range1max - range1min) * (range2max - range2min) + range2min;
        }

        public void SetAngle(float angleValue, Color color)
        {
            _angleLine.rotation                                     = Quaternion.Euler(new Vector3(0, 0, angleValue));
            // The cast truncates toward zero, so 89.9 is stored as 89, and the right-angle check
            // below tests this stored value.
            AngleValue                                              = (int)angleValue;

            // A right angle shows the separate corner image instead of the radial fill. The early
            // return leaves the fill image hidden and its fillAmount unchanged.
            if(AngleValue == 90)
            {
                _angleImage.gameObject.SetActive(false);
                _angleRectImage.color                               = color;
                _angleRectImage.gameObject.SetActive(true);
                return;
            }
    
            _angleRectImage.gameObject.SetActive(false);
            _angleImage.color                                       = color;
            _angleImage.gameObject.SetActive(true);
            _angleImage.fillAmount                                  = MapAngle(angleValue, 0, 360, 0, 1);

            
        }

        public void SetLineType(LineType lineType)
        {
            _lineType                                               = lineType;
            foreach (GameObject line in _linesList)
            {             
                // Every line object is hidden first, so only the chosen style stays visible.
                line.SetActive(false);
            }

            _linesList[(int)_lineType].SetActive(true);
        }

        public void SetText(string text)
        {
            _angleText.text                                         = text;
        }

        public void SetReference(bool activeAxis, bool activeAxisValue = false)
        {
            _referenceLines.SetActive(activeAxis);
            _referenceAxisValues.SetActive(activeAxisValue);
        }

        public void LerpToAngle(float angle, float time)
        {
            StartCoroutine(LerpToAngleCoroutine(angle, time)); 
        }

        private IEnumerator LerpToAngleCoroutine(float angle, float time)
        {
            // Starts from the stored integer, not from the line's actual rotation, so a fractional
            // earlier angle is first dropped to its whole part.
            float initialAngle                          = AngleValue; 
            float temporalAngle                         = AngleValue;
            float accumulatedTime                       = 0;

            // Loops only while the animated angle is below the target. A target at or below the
            // current value skips straight to the final SetAngle. SmoothStep eases in and out, so
            // halfway through the time gives halfway between start and target.
            while (temporalAngle < angle && accumulatedTime < time)
            {
                temporalAngle                           = Mathf.Lerp(initialAngle, angle, Mathf.SmoothStep(0, 1, accumulatedTime/time));
                // Reuses whatever color the fill image last received, even if the corner image was
                // the one shown.
                SetAngle(temporalAngle, _angleImage.color);
                yield return null;

                accumulatedTime                         += Time.deltaTime;
                // Clamping keeps accumulatedTime/time at most 1, so the eased fraction never
                // passes the target.
                accumulatedTime                         = accumulatedTime > time ? time : accumulatedTime;
            }

            // Lands exactly on the target after the loop, whichever way the loop ended.
            SetAngle(angle, _angleImage.color);
        }

        public void InstantiateObject(GameObject copy, Vector2 scale)
        {
            GameObject clon                             = Instantiate(copy, _geometryContainer);
            clon.transform.localScale                   = scale;
        }
    }
}
