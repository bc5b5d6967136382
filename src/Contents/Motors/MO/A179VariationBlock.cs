/*
 * Generates number cards for an ordering exercise, using a fixed settings table keyed by
 * VariationNumber. GenerateStatement, GenerateTitle and SetStatementText read the order type from
 * that table. GenerateCards writes each card's text and its Weight, and Weight is the value the
 * order is judged by. Consecutive variations get a run of numbers rising by one. The two
 * step-by-two entries get a run rising by two, and its starting parity flips between rounds
 * through the _lastPair field. Every lookup indexes the table directly, so a variation number not
 * in the table throws KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;
using Utils;

using Contents.Motors.MO;
using Contents.Motors.Shared;

namespace Contents.Motors.MO
{
    public class A179VariationBlock : MOVariationBlock
    {
        /// <summary>
        /// Settings for one variation: the card count, the inclusive value range, whether the run
        /// is consecutive, the order to ask for, and whether the run steps by two.
        /// </summary>
        private struct A179Statement {
            private int _numberCards;
            private Vector2Int _range;
            private bool _consecutive;
            private MOCorrector.OrderType _orderType;
            private bool _pairImpair;

            public A179Statement(int numberCards, Vector2Int range, bool consecutive,
                MOCorrector.OrderType orderType, bool pairImpair = false) {
                _numberCards = numberCards;
                _range = range;
                _consecutive = consecutive;
                _orderType = orderType;
                _pairImpair = pairImpair;
            }

            public int NumberCards => _numberCards;

            /// <summary>
            /// Draws the first value so that the whole run fits the range. The exclusive upper
            /// bound is max - count*step + 2, where step is 2 when the step-by-two flag is set and
            /// 1 otherwise. For 812 (3 cards, 1 to 4) this is Random.Range(1, 3), giving 1 or 2, so
            /// the run ends at 3 or 4. For 816 (5 cards, 0 to 10, step 2) it is Random.Range(0, 2),
            /// giving 0 or 1, so the run ends at 8 or 9.
            /// </summary>
            public int StartingNumber => Random.Range(_range.x, _range.y - _numberCards * (_pairImpair ? 2 : 1) + 2);

            /// <summary>
            /// Adds one to the maximum because the integer overload of Random.Range excludes its
            /// upper bound.
            /// </summary>
            public int RandomNumber => Random.Range(_range.x, _range.y + 1);
            public bool IsConsecutive => _consecutive;
            public MOCorrector.OrderType OrderType => _orderType;
            public bool IsPairImpair => _pairImpair;

            public int MaxNumber => _range.y;
        }
        
        private readonly BackgroundConfiguration _backgroundConfiguration = new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Bubbles);
        private readonly StepsConfiguration _stepsConfiguration = new StepsConfiguration(STEPS, HELPS);

        private const int STEPS = 2;
        private const int HELPS = 2;

        private const string SMALL_TO_BIG_ID = "S6069";
        private const string BIG_TO_SMALL_ID = "S6070";

        private readonly StatementText _smallToBigStatementText = new StatementText(SMALL_TO_BIG_ID);
        private readonly StatementText _bigToSmallStatementText = new StatementText(BIG_TO_SMALL_ID);

        private readonly InterfaceConfiguration _interfaceConfiguration = new InterfaceConfiguration(false);

        /// <summary>
        /// Keyed by variation number. Only 816 and 820 are not consecutive, and both set the
        /// step-by-two flag.
        /// </summary>
        private readonly Dictionary<int, A179Statement> _statementsByVariation = new Dictionary<int, A179Statement>()
        {
            {812, new A179Statement(3, new Vector2Int(1, 4), true, MOCorrector.OrderType.SMALL_TO_BIG)},
            {813, new A179Statement(4, new Vector2Int(0, 4), true, MOCorrector.OrderType.SMALL_TO_BIG)},
            {814, new A179Statement(4, new Vector2Int(0, 6), true, MOCorrector.OrderType.SMALL_TO_BIG)},
            {815, new A179Statement(5, new Vector2Int(5, 10), true, MOCorrector.OrderType.SMALL_TO_BIG)},
            {816, new A179Statement(5, new Vector2Int(0, 10), false, MOCorrector.OrderType.SMALL_TO_BIG, 
                true)},
            {817, new A179Statement(4, new Vector2Int(0, 4), true, MOCorrector.OrderType.BIG_TO_SMALL)},
            {818, new A179Statement(4, new Vector2Int(0, 6), true, MOCorrector.OrderType.BIG_TO_SMALL)},
            {819, new A179Statement(5, new Vector2Int(5, 10), true, MOCorrector.OrderType.BIG_TO_SMALL)},
            {820, new A179Statement(5, new Vector2Int(0, 10), false, MOCorrector.OrderType.BIG_TO_SMALL, 
                true)},
        };

        /// <summary>
        /// Parity flag for the step-by-two runs. It starts false and flips on every
        /// GeneratePairImpairCards call, so successive rounds alternate between an even and an odd
        /// first value.
        /// </summary>
        private bool _lastPair;
        
        protected override void OnVariationInit() {
        }
        
        public override MOStatement GenerateStatement() {
            return new MOStatement(_statementsByVariation[VariationNumber].NumberCards,
                _statementsByVariation[VariationNumber].OrderType,true);
        }

        /// <summary>
        /// The consecutive check comes first, so only entries whose consecutive flag is false can
        /// reach the step-by-two branch.
        /// </summary>
        public override void GenerateCards(List<CardData> cards) {
            A179Statement statement = _statementsByVariation[VariationNumber];

            if (statement.IsConsecutive) {
                GenerateConsecutiveCards(statement, cards);
            } else if (statement.IsPairImpair) {
                GeneratePairImpairCards(statement, cards);
            } else {
                GenerateNonConsecutiveCards(statement, cards);
            }
        }

        /// <summary>
        /// Instantiates the title prefab that matches the order type as a child of the title box's
        /// container.
        /// </summary>
        public override void GenerateTitle(TitleBoxHandler title) {
            GameObject titleOrder = _statementsByVariation[VariationNumber].OrderType == MOCorrector.OrderType.SMALL_TO_BIG
                ? Resources.SmallToBigTitle : Resources.BigToSmallTitle;
            Object.Instantiate(titleOrder, title.Container);
        }

        /// <summary>
        /// Fills cards.Count cards with a run rising by one from StartingNumber. StartingNumber
        /// sizes the run by the statement's NumberCards, so it stays in range only while that count
        /// equals cards.Count. Weight is the card's index, which rises with the value.
        /// </summary>
        private void GenerateConsecutiveCards(A179Statement statement, List<CardData> cards) {
            int numberCards = cards.Count;
            int number = statement.StartingNumber;
            for (int i = 0; i < numberCards; i++) {
                cards[i].Text = UtilFunctions.NumberToString(number);
                cards[i].Weight = i;
                number++;
            }
        }

        private void GenerateNonConsecutiveCards(A179Statement statement, List<CardData> cards) {
            int numberCards = cards.Count;
            Queue<int> lastRandoms = new Queue<int>();
            lastRandoms.Enqueue(statement.RandomNumber);

            for (int i = 0; i < numberCards;) {
                int randomNumber = statement.RandomNumber;

                if (lastRandoms.Contains(randomNumber)) { continue; }

                cards[i].Text = UtilFunctions.NumberToString(randomNumber);
                cards[i].Weight = randomNumber;
                i++;
            }
        }

        private void GeneratePairImpairCards(A179Statement statement, List<CardData> cards) {
            int numberCards = cards.Count;
            int number;
            // Redraws the start until its parity differs from the one _lastPair marks. On the
            // first call (_lastPair false) an even start is accepted, so 816 gives 0, 2, 4, 6, 8
            // first and then 1, 3, 5, 7, 9 on the next round.
            do {
                number = statement.StartingNumber;
            } while (CheckPairImpair(number));
            _lastPair = !_lastPair;

            // Values step by two, but Weight stays the index, so the weights are 0 to n-1 in
            // ascending value order.
            for (int i = 0; i < numberCards; i++) {
                cards[i].Text = UtilFunctions.NumberToString(number);
                cards[i].Weight = i;
                number += 2;
            }
        }

        /// <summary>
        /// True when the number's evenness equals _lastPair, which means the start must be redrawn.
        /// </summary>
        private bool CheckPairImpair(int number) {
            return _lastPair == (number % 2 == 0);
        }

        public override void Help(bool isCalledByHelper) {
        }

        public override InterfaceConfiguration ConfigureInterface() => _interfaceConfiguration;

        public override BackgroundConfiguration ConfigureBackground() => _backgroundConfiguration;

        public override StepsConfiguration ConfigureSteps() => _stepsConfiguration;

        /// <summary>
        /// Returns one of the two texts built at construction, reusing the same instance every
        /// round.
        /// </summary>
        public override StatementText SetStatementText() {
            return _statementsByVariation[VariationNumber].OrderType == MOCorrector.OrderType.SMALL_TO_BIG 
                ? _smallToBigStatementText : _bigToSmallStatementText;
        }

        public override void Reset() {
        }
    }
}
