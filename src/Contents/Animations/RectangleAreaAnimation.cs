/*
 * Sweeps two UI lines across a rectangle without end. Line A moves its right offset along x and
 * line B moves its top offset along y. Each jumps back to minus the rectangle size once its offset
 * passes 0. Speeds are half the size per second, so each sweep takes about two seconds. The loop
 * starts from Start and runs for as long as the coroutine lives.
 */
using System.Collections;
using UnityEngine;

namespace Contents.Animations
{
    /// <summary>
    /// Clase que gestiona la animacion de la selecion de Applet
    /// </summary>
    public class RectangleAreaAnimation : MonoBehaviour
    {
        //----------------------------------------------------------------------------
        // CONSTANTES
        //----------------------------------------------------------------------------

        private const float MAX_TIME_LINES = 2f;

        //----------------------------------------------------------------------------
        // ATRIBUTOS
        //----------------------------------------------------------------------------

        [SerializeField] private Vector2 _rectangleSize = new Vector2(175, 100);

        [SerializeField] private RectTransform _A_lineTransform;
        [SerializeField] private RectTransform _B_lineTransform;
        /// <summary>
        /// Speeds in units per second, set by SetSpeed before the coroutine starts.
        /// </summary>
        private float _speedA;
        private float _speedB;

        //----------------------------------------------------------------------------
        // METODOS
        //----------------------------------------------------------------------------

        /// <summary>
        /// Inicia la animacion
        /// </summary>
        private void InitAnimation()
        {
            SetSpeed();
            StartCoroutine(RectangleLinesAnimation()); 
        }

        /// <summary>
        /// COrutina que hace los calculos que permiten la animacion
        /// </summary>
        private IEnumerator RectangleLinesAnimation() 
        {
            // An offsetMax of 0 on an axis is the end of a sweep; anything above it triggers the
            // jump back.
            float targetA = 0;
            float targetB = 0;

            while (true)
            {
                // Example with a width of 175: the offset jumps to -175 and then climbs at 87.5
                // per second, reaching 0 again after 2 s. A first value below -175 makes the first
                // sweep longer.
                if (_A_lineTransform.offsetMax.x > targetA)
                {
                    _A_lineTransform.offsetMax = new Vector2(-_rectangleSize.x, _A_lineTransform.offsetMax.y);
                }

                if (_B_lineTransform.offsetMax.y > targetB)
                {
                    _B_lineTransform.offsetMax = new Vector2(_B_lineTransform.offsetMax.x, -_rectangleSize.y);
                }

                // Scaled deltaTime, so both lines freeze while the time scale is 0.
                _A_lineTransform.offsetMax += new Vector2(_speedA * Time.deltaTime, 0);
                _B_lineTransform.offsetMax += new Vector2(0, _speedB * Time.deltaTime);

                yield return null;
            }
        }

        /// <summary>
        /// Funcion que asigna la velocidad de las lineas horizontales y verticales
        /// </summary>
        private void SetSpeed() 
        {
            // Example: the default size (175, 100) gives 87.5 and 50 per second, so both lines
            // finish a sweep in the same 2 s.
            _speedA = _rectangleSize.x / 2f;
            _speedB = _rectangleSize.y / 2f;
        }

        //Unity Event Functions

        private void Start()
        {
            InitAnimation();
        }
    }
}
