/*
 * Game event carrying the MSUButton whose animation started, which is set once at construction.
 */
using Core.EventManager;

namespace Contents.Motors.MSU
{
    public class OnButtonStartedAnimation : GameEvent
    {
        public MSUButton Button { get; }

        public OnButtonStartedAnimation(MSUButton button)
        {
            Button = button;
        }
    }
}
