/*
 * Game event carrying the pressed MSUButton, which is set once at construction.
 */
using Core.EventManager;

namespace Contents.Motors.MSU
{
    public class OnButtonPressed : GameEvent
    {
        public MSUButton Button { get; }

        public OnButtonPressed(MSUButton button)
        {
            Button = button;
        }
    }
}
