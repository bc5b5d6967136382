/*
 * Serializable UnityEvent carrying CallbackArgs, wirable in the Inspector.
 */
using UnityEngine.Events;

namespace UnityEngine.SignInWithApple
{
    [System.Serializable]
    public class SignInWithAppleEvent : UnityEvent<CallbackArgs>
    {
    }
}
