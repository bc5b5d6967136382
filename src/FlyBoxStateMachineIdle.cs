using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Same no-repeat shuffle as the escape behaviour, over five idle variants written to IdleIndex.
/// </summary>
public class FlyBoxStateMachineIdle : StateMachineBehaviour
{
    private const int IDLE_RND_PATHS = 5;

    /// <summary>
    /// Shared across every animator using this state, so variants are spread across all of them
    /// rather than per object.
    /// </summary>
    public static List<int> _randomStates =null;

    static FlyBoxStateMachineIdle(){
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
        if (_randomStates.Count==0) RefillRndPaths();

        // get random index from random state list
        int randomListIndex = Random.Range(0,_randomStates.Count);
        int randomAnimationState = _randomStates[randomListIndex];

        // remove this state from the list
        _randomStates.RemoveAt(randomListIndex);

        // Set new random animation from list 
        animator.SetInteger("IdleIndex", randomAnimationState);
    }
}
