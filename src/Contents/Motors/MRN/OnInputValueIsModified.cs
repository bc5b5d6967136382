/*
 * A game event telling listeners whether the input is empty after a change. The flag is fixed at
 * construction.
 */
using Core.EventManager;

namespace Contents.Motors.MRN
{
    public class OnInputValueIsModified : GameEvent
    {
        public bool IsInputEmpty { get; }

        public OnInputValueIsModified(bool isInputEmpty)
        {
            IsInputEmpty = isInputEmpty;
        }
    }
}
