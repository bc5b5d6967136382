/*
 * Event type with no data, derived from GameEvent in Core.EventManager.
 */
using Core.EventManager;

namespace Contents.Motors.Motor4
{
    public class OnPlayerAction : GameEvent {}
}
