namespace Contents.Motors.Commons.Fractions
{
    /// <summary>
    /// A fraction as numerator over denominator; the sign goes with the numerator.
    /// </summary>
    public struct FractionData
    {
        public FractionData(int numerator, int denominator)
        {
            Numerator = numerator;
            Denominator = denominator;
        }

        public int Numerator { get; }
        public int Denominator { get; }
    }
}
