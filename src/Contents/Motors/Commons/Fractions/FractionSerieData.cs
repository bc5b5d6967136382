namespace Contents.Motors.Commons.Fractions
{
    /// <summary>
    /// One term of a fraction series as shown: the fraction with the text written before it
    /// (a sign) and after it (the separator to the next term).
    /// </summary>
    public class FractionSerieData
    {
        public FractionSerieData(int numerator, int denominator, string pretext = "", string posttext = "")
        {
            Numerator = numerator;
            Denominator = denominator;
            Pretext = pretext;
            Posttext = posttext;
        }

        public FractionSerieData(FractionData fraction) : this(fraction.Numerator, fraction.Denominator)
        {
        }

        public int Numerator { get; set; }
        public int Denominator { get; set; }
        public string Pretext { get; set; }
        public string Posttext { get; set; }
    }
}
