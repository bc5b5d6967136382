/*
 * Bundles the settings for an A173 exercise: the number range, how many cards, which number
 * representations to use, and whether the statement is text or a sprite. Nothing in the class
 * changes them after construction.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;

namespace Contents.Motors.MSU.A173
{
    public class A173Parameters
    {
        public enum StatementType
        {
            Text,
            Sprite
        }

        private Range _numbersRange;
        private int _numberOfCards;
        private readonly List<NumberRepresentation.RepresentationType> _representations;
        private readonly StatementType _statementType;

        public Range NumbersRange => _numbersRange;
        public int NumberOfCards => _numberOfCards;
        /// <summary>
        /// Returns the caller's list object itself, so a change made through this property or by
        /// the caller is seen by both.
        /// </summary>
        public List<NumberRepresentation.RepresentationType> Representations => _representations;
        public StatementType StatementTypeValue => _statementType;

        public A173Parameters(Range numbersRange, int numberOfCards, List<NumberRepresentation.RepresentationType> representations,
            StatementType statementType)
        {
            _numbersRange = numbersRange;
            _numberOfCards = numberOfCards;
            _representations = representations;
            _statementType = statementType;
        }
    }
}
