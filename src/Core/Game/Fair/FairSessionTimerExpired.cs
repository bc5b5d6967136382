/*
 * Event with no members of its own, raised when the fair session timer ends.
 */
namespace Core.Game.Fair
{
    using EventManager;

    public class FairSessionTimerExpired : GameEvent
    {
    }
}
