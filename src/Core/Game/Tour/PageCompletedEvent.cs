/*
 * Declares PageCompletedEvent as a GameEvent subtype with no members of its own.
 */
using UnityEngine.Events;

namespace Core.Game.Tour
{
    public class PageCompletedEvent : Core.EventManager.GameEvent { }
}
