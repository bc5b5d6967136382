using UnityEngine;
using Utils;

namespace Contents.Motors.Motor5
{
    /// <summary>
    /// One quantity shown on a card: its value, its unit (mass, length, capacity or surface), the
    /// text shown and the pictures that stand for it.
    /// </summary>
    public struct DataType
    {
        public float value;
        public string text;
        public bool isMass;
        public int multiplier;
        public Sprite[] images;
        public MassUnits MassType;
        public LongitudeUnits LongitudeType;
        public CapacityUnits CapacityType;
        public SurfaceUnits SurfaceType;
    }
}
