using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Plays the listed animations in order with a delay between them and raises
/// OnAllAnimationsFinished once every active one reports its end; the last enabled instance becomes
/// Instance.
/// </summary>
public class AnimationsQueueController : MonoBehaviour
{
    [Header("Order of execution: FIFO")]
    [SerializeField]
    private List<AnimationObjectBase> _animationsToTrigger;
    [SerializeField]
    private bool _animateOnStart;
    [Header("Queue Parameters")]
    [SerializeField]
    private float _delayBetweenAnimations = 0.5f;

    private static AnimationsQueueController _instance;
    private int _animationsLeft;
    private IEnumerator _animationQueueCorroutine;
    public delegate void VoidDelegate();
    public event VoidDelegate OnAllAnimationsFinished;

    public static AnimationsQueueController Instance { get => _instance;}

    public float DelayBetweenAnimationsSafe
    {
        get
        {
            return _delayBetweenAnimations;
        }
        set
        {
            // Ignored while the queue is running, unlike DelayBetweenAnimations, which changes the
            // delay mid-run.
            if (_animationQueueCorroutine != null) return;
            {
                _delayBetweenAnimations= value;
            }
        }
    }

    public float DelayBetweenAnimations { get => _delayBetweenAnimations; set => _delayBetweenAnimations = value; }

    private void Awake()
    {
        _instance = this;
        _animationQueueCorroutine = null;
        if (_animationsToTrigger == null) _animationsToTrigger = new List<AnimationObjectBase>();
    }

    private void Start()
    {
        if (_animateOnStart)
        {
            StartAnimating();
        }
    }

    // Start animations.
    public void StartAnimating()
    {
        // Corroutine alive
        if (_animationQueueCorroutine != null) return;
        // Starts corroutine to go object per object doing the Animation
        for (int i = 0; i < _animationsToTrigger.Count; i++)
        {
            if (_animationsToTrigger[i].gameObject.activeSelf)
            {
                // Adds to the count without resetting it, so a leftover count from an earlier run
                // delays the finished event.
                _animationsLeft++;
            }
        }
        _animationQueueCorroutine = AnimationQueueStarter();
        StartCoroutine(_animationQueueCorroutine);
    }

    // Sent by animation object when an animation has ended
    public void AnimationInQueueEnded()
    {
        _animationsLeft--;
        // With an empty queue the event never fires, because nothing calls AnimationInQueueEnded.
        if (_animationsLeft <= 0)
        {
            if (OnAllAnimationsFinished != null) OnAllAnimationsFinished();
        }
    }

    // Unsafe function to add an animation (Thrown into FIFO order)
    public void AddAnimationToQueue(AnimationObjectBase animObject, bool resetQueue = false)
    {
        // The list cannot be changed while the coroutine walks it, since that would shift indices
        // and counts.
        if (_animationQueueCorroutine != null || animObject == null)
        {
            Debug.Log("Queue is either executing or the AnimationObjectBase parameter is null");
            return;
        }

        if (resetQueue) ClearQueue();
        _animationsToTrigger.Add(animObject);
    }

    // Unsafe function to remove all animations from queue
    public void ClearQueue()
    {
        if (_animationQueueCorroutine != null) return;

        _animationsToTrigger.Clear();
        _animationsLeft = 0;

    }

    // Corroutine that launches the animation (Trashold between larger ones can be specified in delay between animations, 0.5 to 1 should be appropiate)
    private IEnumerator AnimationQueueStarter()
    {
        // Same active states that StartAnimating counted just before starting this coroutine.
        bool[] counted = new bool[_animationsToTrigger.Count];
        for (int i = 0; i < counted.Length; i++)
        {
            counted[i] = _animationsToTrigger[i].gameObject.activeSelf;
        }
        for (int i = 0; i < _animationsToTrigger.Count; i++)
        {
            // The active state is checked again here; an object deactivated after StartAnimating
            // was already counted, so it is reported as ended instead of triggered.
            if (!_animationsToTrigger[i].gameObject.activeSelf)
            {
                if (counted[i]) AnimationInQueueEnded();
            }
            else
            {
                _animationsToTrigger[i].TriggerAnimation();
                // There is no wait after the last item, but an inactive last item still causes a
                // wait after the one before it.
                if (i + 1 < _animationsToTrigger.Count)
                {
                    yield return new WaitForSeconds(_delayBetweenAnimations);
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        // Clears the handle one frame later, after which StartAnimating and queue edits are
        // allowed again.
        yield return null;
        _animationQueueCorroutine = null;
    }
}
