// Stand-in for MyBox.RangedFloat (MyBox library): a float range with Min and Max.
using System;

namespace MyBox
{
    [Serializable]
    public struct RangedFloat
    {
        public float Min;
        public float Max;

        public RangedFloat(float min, float max)
        {
            Min = min;
            Max = max;
        }
    }
}
