using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Picks escape variants 0..2 in random order without repeats until all three have been used, then
/// refills.
/// </summary>
public class FlyBoxStateMachineEscape : StateMachineBehaviour
{
    private const int IDLE_RND_PATHS = 3;

    /// <summary>
    /// The list is static, so every animator using this behaviour draws from one shared sequence.
    /// </summary>
    public static List<int> _randomStates = null;

    static FlyBoxStateMachineEscape()
    {
        RefillRndPaths();
    }

    public static void RefillRndPaths()
    {
        _randomStates = new List<int>();
        for (int i = 0; i < IDLE_RND_PATHS; i++)
        {
            _randomStates.Add(i);
        }
    }


    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // if it's empty , refill
        if (_randomStates.Count == 0) RefillRndPaths();

        // get random index from random state list
        int randomListIndex = Random.Range(0, _randomStates.Count);
        // Range with int bounds excludes the maximum, so the index always falls inside the list.
        int randomAnimationState = _randomStates[randomListIndex];

        // remove this state from the list
        _randomStates.RemoveAt(randomListIndex);

        // Set new random animation from list 
        animator.SetInteger("EscapeIndex", randomAnimationState);
    }
}
