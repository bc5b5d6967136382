/*
 * Builds a colour-shade ordering exercise: every card shows the same randomly chosen colour at a
 * different opacity, and the cards are ordered by that opacity. OnVariationInit and Reset draw a
 * random index. That index selects both the order type sent in GenerateStatement and the statement
 * text id, so the two tables must keep matching entries at the same positions. The title box is
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;

using Definitions;
using Contents.Motors.MO;
using Contents.Motors.MO.B24;
using Contents.Motors.Shared;

namespace Contents.Motors.MO
{
    public class B24VariationBlock : MOVariationBlock
    {
        private readonly BackgroundConfiguration _backgroundConfiguration = new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Bubbles);
        private readonly StepsConfiguration _stepsConfiguration = new StepsConfiguration(STEPS, HELPS);

        private const int STEPS = 2;
        private const int HELPS = 2;

        private readonly InterfaceConfiguration _interfaceConfiguration = new InterfaceConfiguration(false);

        private readonly Dictionary<int, int> _numberCardsByVariation = new Dictionary<int, int>()
        {
            {691, 3},
            {692, 3},
            {780, 4}
        };

        private readonly Dictionary<int, string[]> _statementIdByVariation = new Dictionary<int, string[]>()
        {
            {691, new[]{"S5356"}},
            {692, new[]{"S5355"}},
            {780, new[]{"S5356", "S5355"}}
        }; 
        
        /// <summary>
        /// 691's array has one element, set to the enum's default value, because new OrderType[1]
        /// assigns nothing explicitly.
        /// </summary>
        private readonly Dictionary<int, MOCorrector.OrderType[]> _orderTypeByVariation =
            new Dictionary<int, MOCorrector.OrderType[]>()
            {
                {691, new MOCorrector.OrderType[1]},
                {692, new [] {MOCorrector.OrderType.BIG_TO_SMALL}},
                {780, new [] {MOCorrector.OrderType.SMALL_TO_BIG, MOCorrector.OrderType.BIG_TO_SMALL}}
            };

        /// <summary>
        /// Index into the current variation's order-type and statement-id arrays. It is always 0
        /// for variations with a single entry.
        /// </summary>
        private int _randomOrder;
        
        protected override void OnVariationInit()
        {
            _randomOrder = Random.Range(0, _orderTypeByVariation[VariationNumber].Length);
        }
        
        public override InterfaceConfiguration ConfigureInterface() => _interfaceConfiguration;

        public override BackgroundConfiguration ConfigureBackground() => _backgroundConfiguration;

        public override StepsConfiguration ConfigureSteps() => _stepsConfiguration;

        public override MOStatement GenerateStatement()
        {
            return new MOStatement(_numberCardsByVariation[VariationNumber], _orderTypeByVariation[VariationNumber][_randomOrder], true);
        }

        public override void GenerateCards(List<CardData> cards)
        {
            int size = Colors.VARIATION_SPRITE_COLOR_PALETTE.Count;
            Color staticColor = Colors.VARIATION_SPRITE_COLOR_PALETTE[Random.Range(0, size)];
            // Opacity step per card: with 3 cards the alphas are 1/3, 2/3 and 1; with 4 cards they
            // are 0.25, 0.5, 0.75 and 1.
            float alpha = 1f / _numberCardsByVariation[VariationNumber];
            staticColor *= 0.65f; //This is to make colors darker, since they look washout when on cubes.
            // Multiplying a Color also scales its alpha, so alpha is set after the darkening.
            staticColor.a = alpha;
            for (int i = 0; i < cards.Count; i++)
            {
                // Weight is the index, which rises with opacity, so a higher weight means a more
                // opaque cube.
                Object.Instantiate(Resources.PaintSprite, cards[i].Transform).GetComponent<PaintCube>().SetImageColor(staticColor);
                staticColor.a += alpha;
                cards[i].Weight = i;
            }
        }

        public override void GenerateTitle(TitleBoxHandler title)
        {
            title.SetTitleBoxStatus(false);
        }

        public override StatementText SetStatementText()
        {
            // Creates a new text object on every call, from the id at the same index as the chosen
            // order type.
            return new StatementText(_statementIdByVariation[VariationNumber][_randomOrder]);
        }

        public override void Help(bool isCalledByHelper) {
        }

        public override void Reset()
        {
            _randomOrder = Random.Range(0, _orderTypeByVariation[VariationNumber].Length);
        }
    }
}
