/*
 * Empty abstract base type that event classes derive from.
 */
namespace Core.EventManager
{
    public abstract class GameEvent
    {
    }
}
