/*
 * Controls a conveyor animation. Pause sets the Animator speed to 0, Play restores speed 1 and
 * clears bool parameter 0, and Reverse plays and then sets that bool.
 */
namespace Contents.AppletControllers.Fair.F3
{
    public class AnimatorConveyer : F3AnimatorController
    {
        public void Pause()
        {
            Animator.speed = 0;
        }

        public void Play()
        {
            Animator.speed = 1;
            ChangeParameter(Parameters[0].Name, Parameters[0].Type, false);
        }

        public void Reverse()
        {
            Play();
            ChangeParameter(Parameters[0].Name, Parameters[0].Type, true);
        }
    }
}
