/*
 * Drives a bin animation. Bool parameter 0 marks an object inside the bin. Parameter 1 is set with
 * no value to remove the object, after which the flag is cleared; Start clears the flag at the
 * outset.
 */
namespace Contents.AppletControllers.Fair.F3
{
    public class AnimatorBin : F3AnimatorController
    {
        public void OnObjectEnter()
        {
            ChangeParameter(Parameters[0].Name, Parameters[0].Type, true);
        }

        public void OnObjectExit()
        {
            ChangeParameter(Parameters[0].Name, Parameters[0].Type, false);
        }

        public void RemoveObject()
        {
            ChangeParameter(Parameters[1].Name, Parameters[1].Type);
            OnObjectExit();
        }

        private void Start()
        {
            OnObjectExit();
        }
    }
}
