/*
 * Enumerations for the view animation, the decomposition system step, and the activity answer
 * mode: given, multiple choice or written.
 */
using UnityEngine;

namespace Contents.AppletControllers.A103
{
    public enum MacsAnimations
    {
        MacsView,
        FlyBoxView            
    }

    public enum DecompositionSystem
    {
        First,
        Second,
        Third,
        Fourth
    }

    public enum ActivityMode
    {
        Given,
        MultipleChoice,
        ToWrite
    }
}
