/*
 * GameEvent subclass with no fields, so its type is its only content.
 */
using Core.EventManager;

namespace Cinematic.Director.Events
{
    public class NextPhaseEvent : GameEvent
    {

    }
}
