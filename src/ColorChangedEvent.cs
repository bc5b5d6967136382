/*
 * A serializable UnityEvent carrying one Color to its listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

[Serializable]
public class ColorChangedEvent : UnityEvent<Color>
{
}
