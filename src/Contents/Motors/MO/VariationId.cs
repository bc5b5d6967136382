/*
 * Gives each variation a fixed numeric value, so an id that arrives as a number can be cast to its
 * case and compared by name.
 */
namespace Contents.Motors.MO
{
    /// <summary>
    /// Variation ids of the ordering motor activities, as the curriculum sends them.
    /// </summary>
    public enum VariationId
    {
        /// <summary>
        /// Ids do not run in one block per activity. B24's third reference is 780, so a range from
        /// 691 to 780 would also take in D69's 726 to 728.
        /// </summary>
        B24_REFERENCE1 = 691,
        B24_REFERENCE2 = 692,
        B24_REFERENCE3 = 780,
        D69_REFERENCE1 = 726,
        D69_REFERENCE2 = 727,
        D69_REFERENCE3 = 728,
        B28_REFERENCE1 = 781,
        B28_REFERENCE2 = 782,
        B28_REFERENCE3 = 783,
        B28_REFERENCE4 = 784,
        A178_VARIATION_A = 801,
        A178_VARIATION_B = 802,
        A178_VARIATION_C = 803,
        A178_VARIATION_D = 804,
        A178_VARIATION_E = 805,
        A178_VARIATION_F = 806,
        A178_VARIATION_G = 807,
        A178_VARIATION_H = 808,
        /// <summary>
        /// The mirror of A178 variation A takes the id after H, not one next to A.
        /// </summary>
        A178_VARIATION_A_MIRROR = 809,
        B29_VARIATION_A = 810,
        B29_VARIATION_B = 811,
        A179_VARIATION_A = 812,
        A179_VARIATION_B = 813,
        A179_VARIATION_C = 814,
        A179_VARIATION_D = 815,
        A179_VARIATION_E = 816,
        A179_VARIATION_F = 817,
        A179_VARIATION_G = 818,
        A179_VARIATION_H = 819,
        A179_VARIATION_I = 820
    }
}
