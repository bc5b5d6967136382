/*
 * Serializable GameEvent with no fields, so its type is its only content.
 */
using Core.EventManager;
using System;

namespace Cinematic.Director.Events
{
    [Serializable]
    public class ManualEvent : GameEvent
    {
    }
}
