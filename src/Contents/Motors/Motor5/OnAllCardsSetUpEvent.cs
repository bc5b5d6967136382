/*
 * Event that hands the list of set-up cards to its listeners, such as the callback in
 * D46VariationBlock.
 */
using System.Collections.Generic;
using Core.EventManager;

namespace Contents.Motors.Motor5
{
    public class OnAllCardsSetUpEvent : GameEvent
    {
        public List<TabernCard> TabernCards { get; }

        public OnAllCardsSetUpEvent(List<TabernCard> tabernCards)
        {
            TabernCards = tabernCards;
        }
    }
}
