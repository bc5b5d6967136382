/*
 * Applies the same rotation command to every AnimatorWheel in the inspector array, so all wheels
 * start, stop or change direction together.
 */
using UnityEngine;

namespace Contents.AppletControllers.Fair.F3
{
    public class WheelsController : MonoBehaviour
    {
        [SerializeField] private AnimatorWheel[] wheels;


        #region Methods
        public void SetWheelsClockwiseRotation()
        {
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].ClockwiseRotation();
            }
        }

        public void SetWheelsCounterClockwiseRotation()
        {
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].CounterClockwiseRotation();
            }
        }

        /// <summary>
        /// True calls OnWheelRotation and false calls OffWheelRotation on each wheel. Direction is
        /// set separately by the two methods above.
        /// </summary>
        public void SetActiveWheelsMovement(bool state)
        {
            for (int i = 0; i < wheels.Length; i++)
            {
                if (state)
                {
                    wheels[i].OnWheelRotation();
                }
                else
                {
                    wheels[i].OffWheelRotation();
                }
            }
        }
        #endregion
    }
}
