/*
 * A UnityEvent that passes three float values to each listener.
 */
using UnityEngine;
using UnityEngine.Events;

public class HSVChangedEvent : UnityEvent<float, float, float>
{
}
