/*
 * Immutable description of one round: how many cards, which order the answer must follow, and
 * whether the cards are shuffled, which is true unless a caller says otherwise.
 */
namespace Contents.Motors.MO
{
    public class MOStatement
    {
        public MOCorrector.OrderType OrderType { get; private set; }
        public int NumberCards { get; private set; }
        public bool ShuffleCards { get; private set; }

        public MOStatement(int numberCards, MOCorrector.OrderType orderType, bool shuffleCards = true)
        {
            NumberCards = numberCards;
            OrderType = orderType;
            ShuffleCards = shuffleCards;
        }
    }
}
