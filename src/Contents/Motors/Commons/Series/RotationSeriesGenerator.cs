using UnityEngine;

namespace Contents.Motors.Commons.Series.RotationSeriesGenerator
{
    /// <summary>
    /// Series of pictures that turn.
    /// </summary>
    public class RotationSeriesGenerator
    {
        public enum RotationInitializationType
        {
            /// <summary>Each object is set to its angle.</summary>
            localEulerAngles,
            /// <summary>Each object turns by its angle on top of the turns before it.</summary>
            rotate
        }

        public class RotationSeriesParameters : SeriesParameters<Vector3>
        {
            public RotationSeriesParameters(int totalImages, Vector3[] rotations, Transform parent, RotationInitializationType initializationType, bool differentObjects = false, int totalObjectsToUse = 1)
                : base(totalImages, rotations, parent, differentObjects, totalObjectsToUse)
            {
                InitializationType = initializationType;
            }

            public RotationInitializationType InitializationType { get; }
        }
    }
}
