using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimationObjectBase : MonoBehaviour
{
    protected Animator _objectAnimator;
    /// <summary>
    /// Alternates between 0 and 1 so subclasses can switch between two animation variants.
    /// </summary>
    protected int _iteration;

    public virtual void TriggerAnimation()
    {
    }

    // CALLED BY ANIMATION ITSELF , to send a signal to the queue that poped the object and called it's animation
    public void AnimationEnded()
    {
        // Each triggered animation must call this exactly once, or the queue's remaining count
        // never reaches zero.
        AnimationsQueueController.Instance.AnimationInQueueEnded();
    }

    // Advance 0 --> 1 , 1 --> 0.
    public void AdvanceIterationCycle()
    {
        _iteration = (_iteration + 1) % 2;
    }

    // Reset _iteration to first one (0)
    public void ResetIterationCycle()
    {
        _iteration = 0;
    }

    // On init of the parent's Script.
    protected void OnInit()
    {
        _objectAnimator = GetComponent<Animator>();
        _iteration = 0;
    }

   
}
