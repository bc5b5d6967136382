namespace Utils
{
    /// <summary>
    /// Converts quantities between the units of length, mass, capacity and surface.
    /// </summary>
    public static class ConversionController
    {
        // Size of one unit in metres, in LongitudeUnits order. The old units: a pam is a hand
        // span, a peu a foot and a pas a step.
        private static readonly double[] LONGITUDE_IN_METRES =
            { 0, 0.001, 0.01, 0.1, 1, 10, 100, 1000, 0.2, 0.3, 0.75 };

        // Size of one unit in grams, in MassUnits order (mag = 10 kg, q = 100 kg).
        private static readonly double[] MASS_IN_GRAMS =
            { 0, 0.001, 0.01, 0.1, 1, 10, 100, 1000, 10000, 100000, 1000000 };

        // Size of one unit in litres, in CapacityUnits order.
        private static readonly double[] CAPACITY_IN_LITRES =
            { 0, 0.001, 0.01, 0.1, 1, 10, 100, 1000 };

        // Size of one unit in square metres, in SurfaceUnits order.
        private static readonly double[] SURFACE_IN_SQUARE_METRES =
            { 0, 0.000001, 0.0001, 0.01, 1, 100, 10000, 1000000 };

        public static float ConvertLongitudeTo(float value, LongitudeUnits from, LongitudeUnits to) =>
            Convert(value, LONGITUDE_IN_METRES[(int)from], LONGITUDE_IN_METRES[(int)to]);

        public static float ConvertMassTo(float value, MassUnits from, MassUnits to) =>
            Convert(value, MASS_IN_GRAMS[(int)from], MASS_IN_GRAMS[(int)to]);

        public static float ConvertVolumeTo(float value, CapacityUnits from, CapacityUnits to) =>
            Convert(value, CAPACITY_IN_LITRES[(int)from], CAPACITY_IN_LITRES[(int)to]);

        public static float ConvertSurfaceTo(float value, SurfaceUnits from, SurfaceUnits to) =>
            Convert(value, SURFACE_IN_SQUARE_METRES[(int)from], SURFACE_IN_SQUARE_METRES[(int)to]);

        /// <summary>
        /// Rounded to 6 decimals so that equal quantities in different units compare equal.
        /// </summary>
        private static float Convert(float value, double fromSize, double toSize)
        {
            if (toSize == 0)
                return value;
            return (float)System.Math.Round(value * fromSize / toSize, 6);
        }
    }
}
