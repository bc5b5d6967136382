/*
 * Holds one statement's settings: its statement type, the number representations it may use, its
 * numeric range and its relation layout, plus a fixed map from a representation to its largest
 * showable value.
 */
using Contents.Motors.Commons;
using System.Collections.Generic;

namespace Contents.Motors.Motor4
{
    public class A175Parameters
    {
        public enum Type
        {
            Quantity,
            Graphic,
            GraphicAndNumber,
        }

        /// <summary>
        /// Dice go up to 6, eggs to 10, hands to 5.
        /// </summary>
        private readonly Dictionary<NumberRepresentation.RepresentationType, int >REPRESENTATION_TYPE_TO_MAX_VALUE = new Dictionary<NumberRepresentation.RepresentationType, int>()
        {
            { NumberRepresentation.RepresentationType.Dices, 6 },
            { NumberRepresentation.RepresentationType.Eggs, 10},
            { NumberRepresentation.RepresentationType.Hands, 5}
        };
        public Type StatementType { get; }
        public List<NumberRepresentation.RepresentationType> PossibleRepresentations { get; }
        public Range StatementRange { get; }
        public Motor4Controller.RelationsType RelationType;

        /// <summary>
        /// Uses the dictionary indexer, so a representation without an entry above throws
        /// KeyNotFoundException.
        /// </summary>
        public int RepresentationTypeToMaxValue(NumberRepresentation.RepresentationType representationType)
        {
            return REPRESENTATION_TYPE_TO_MAX_VALUE[representationType];
        }

        public A175Parameters(Type statementType, List<NumberRepresentation.RepresentationType> possibleRepresentations, Range statementRange, Motor4Controller.RelationsType relationType)
        {
            StatementType = statementType;
            PossibleRepresentations = possibleRepresentations;
            StatementRange = statementRange;
            RelationType = relationType;
        }

        /// <summary>
        /// Stores Min and Max as given, with no check that Min ≤ Max.
        /// </summary>
        public readonly struct Range
        {
            public int Min { get; }

            public int Max { get; }

            public Range(int min, int max)
            {
                Min = min;
                Max = max;
            }
        }
    }
}
