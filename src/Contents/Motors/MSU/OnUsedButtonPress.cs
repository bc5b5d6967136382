/*
 * Game event carrying the MSUButton of a used-button press, which is set once at construction.
 */
using Core.EventManager;

namespace Contents.Motors.MSU
{
    public class OnUsedButtonPress : GameEvent
    {
        public MSUButton Button { get; }

        public OnUsedButtonPress(MSUButton button)
        {
            Button = button;
        }
    }
}
