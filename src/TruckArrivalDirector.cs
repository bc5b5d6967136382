/*
 * Plays an enter animation and an exit animation on alternate triggers, and sets the shared
 * queue's delay before the next animation.
 */
using UnityEngine;

public class TruckArrivalDirector : AnimationObjectBase
{
    private void Awake()
    {
        OnInit();
    }

    public override void TriggerAnimation()
    {
        base.TriggerAnimation();

        switch (_iteration)
        {
            case (int)AnimationToRun.Enter:
                _objectAnimator.SetTrigger("StartAnimation");
                AnimationsQueueController.Instance.DelayBetweenAnimations = 1.2f;
                break;
            case (int)AnimationToRun.Exit:
                _objectAnimator.SetTrigger("ExitAnimation");
                AnimationsQueueController.Instance.DelayBetweenAnimations = 1f;
                break;
        }
        // Wraps the counter between 0 and 1 so calls alternate; after Exit (1), ++ gives 2 and 2 %
        // 2 returns it to Enter (0).
        _iteration = ++_iteration % 2;
    }

    private enum AnimationToRun
    {
        Enter,
        Exit
    }
}
