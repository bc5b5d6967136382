/*
 * A UnityEvent carrying an int argument, with an extra public int field.
 */
using UnityEngine.Events;

namespace Contents.Motors.PAES
{
    public class IntUnityEvent : UnityEvent<int>
    {
        public int intParam;
    }
}
