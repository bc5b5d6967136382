using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Commons
{
    /// <summary>
    /// Draws random fractions for ordering exercises and sorts them.
    /// </summary>
    public static class FractionsGenerator
    {
        public enum FractionSortingType
        {
            LowerToHigher,
            HigherToLower
        }

        public class Fraction
        {
            public Fraction(int numerator, int denominator)
            {
                Numerator = numerator;
                Denominator = denominator;
            }

            public int Numerator { get; }
            public int Denominator { get; }
            public float Value => (float) Numerator / Denominator;

            /// <summary>
            /// Same value, compared without rounding (1/2 equals 2/4).
            /// </summary>
            public bool IsEquivalent(Fraction other) => Numerator * other.Denominator == other.Numerator * Denominator;
        }

        /// <summary>
        /// How the fractions of a statement are drawn: how many, from which denominators, whether
        /// they must all have different values, whether 0 may be a numerator, whether they may be
        /// above one and, then, up to how many wholes.
        /// </summary>
        public class FractionsStatistics
        {
            public FractionsStatistics(int numFractionsToGenerate, float[] denominators, bool areDifferentValues,
                bool isZeroAllowed, bool areImproperAllowed, int maxWholes)
            {
                NumFractionsToGenerate = numFractionsToGenerate;
                Denominators = denominators;
                AreDifferentValues = areDifferentValues;
                IsZeroAllowed = isZeroAllowed;
                AreImproperAllowed = areImproperAllowed;
                MaxWholes = maxWholes;
            }

            public int NumFractionsToGenerate { get; }
            public float[] Denominators { get; }
            public bool AreDifferentValues { get; }
            public bool IsZeroAllowed { get; }
            public bool AreImproperAllowed { get; }
            public int MaxWholes { get; }
        }

        /// <summary>
        /// Proper fractions (below one) unless improper ones are allowed, then up to MaxWholes.
        /// </summary>
        public static List<Fraction> GenerateFractions(FractionsStatistics statistics)
        {
            var fractions = new List<Fraction>();
            while (fractions.Count < statistics.NumFractionsToGenerate)
            {
                var denominator = (int) statistics.Denominators[Random.Range(0, statistics.Denominators.Length)];
                var maxNumerator = statistics.AreImproperAllowed ? denominator * statistics.MaxWholes : denominator - 1;
                var numerator = Random.Range(statistics.IsZeroAllowed ? 0 : 1, maxNumerator + 1);
                var fraction = new Fraction(numerator, denominator);
                if (statistics.AreDifferentValues && fractions.Exists(f => f.IsEquivalent(fraction)))
                    continue;
                fractions.Add(fraction);
            }
            return fractions;
        }

        public static void SortFractions(List<Fraction> fractions, FractionSortingType sortingType)
        {
            fractions.Sort((a, b) => sortingType == FractionSortingType.LowerToHigher
                ? (a.Numerator * b.Denominator).CompareTo(b.Numerator * a.Denominator)
                : (b.Numerator * a.Denominator).CompareTo(a.Numerator * b.Denominator));
        }
    }
}
