/*
 * Drives one wheel Animator with two bool parameters. Index 0 turns rotation on or off, and index
 * 1 picks the direction: true for clockwise, false for counterclockwise.
 */
using UnityEngine;

namespace Contents.AppletControllers.Fair.F3
{
    public class AnimatorWheel : F3AnimatorController
    {
        public void OnWheelRotation()
        {
            ChangeParameter(Parameters[0].Name, Parameters[0].Type, true);
        }

        public void OffWheelRotation()
        {
            ChangeParameter(Parameters[0].Name, Parameters[0].Type, false);
        }

        public void ClockwiseRotation()
        {
            ChangeParameter(Parameters[1].Name, Parameters[1].Type, true);
        }

        public void CounterClockwiseRotation()
        {
            ChangeParameter(Parameters[1].Name, Parameters[1].Type, false);
        }
    }
}
