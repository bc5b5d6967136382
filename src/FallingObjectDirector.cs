/*
 * Drives a box animation that alternates between a falling trigger and an exit trigger on
 * successive calls, sets the shared queue's delay after each, and plays fall or move sounds when
 * asked.
 */
using UnityEngine;

public class FallingObjectDirector : AnimationObjectBase
{
    
    [SerializeField] private AudioClip _fallenBoxAudio;
    [SerializeField] private AudioClip _movingBoxAudio;

    void Awake()
    {
        OnInit();
    }


    public override void TriggerAnimation()
    {
        base.TriggerAnimation();
        
        switch (_iteration)
        {
            case (int)AnimationToRun.Falling:
                _objectAnimator.SetTrigger("StartAnimation");
                // Clearing GoToTop keeps a pending trigger of that name from firing after the fall
                // starts.
                _objectAnimator.ResetTrigger("GoToTop");
                AnimationsQueueController.Instance.DelayBetweenAnimations = 0.25f;
                break;
            case (int)AnimationToRun.Exit:
                _objectAnimator.SetTrigger("ExitAnimation");
                AnimationsQueueController.Instance.DelayBetweenAnimations = 1f;
                break;
        }
        // _iteration cycles 0, 1, 0, so successive calls alternate between Falling and Exit.
        _iteration = (++_iteration) % 2;
    }

    public void TriggerFallenAudio()
    {
        SoundManager.Instance.PlaySoundEffect(_fallenBoxAudio, 1f, true);
    }

    public void TriggerMoveAudio()
    {
        SoundManager.Instance.PlaySoundEffect(_movingBoxAudio, 1f, true);
    }

    enum AnimationToRun
    {
        Falling,
        Exit,
    }
}
