/*
 * Maps box actions onto the inherited Parameters list by index. Index 0 is a bool for expansion,
 * and indices 1 to 4 are set with no value for shake, close, stop and start, so the order of
 * Parameters must match.
 */
namespace Contents.AppletControllers.Fair.F3
{
    public class AnimatorBox : F3AnimatorController
    {
        public void ExpandBox(bool active)
        {
            ChangeParameter(Parameters[0].Name, Parameters[0].Type, active);
        }
        public void ShakeBox()
        {
            ChangeParameter(Parameters[1].Name, Parameters[1].Type);
        }
        public void CloseBox()
        {
            ChangeParameter(Parameters[2].Name, Parameters[2].Type);
        }
        public void StopBox()
        {
            ChangeParameter(Parameters[3].Name, Parameters[3].Type);
        }
        public void StartBox()
        {
            ChangeParameter(Parameters[4].Name, Parameters[4].Type);
        }
    }
}
