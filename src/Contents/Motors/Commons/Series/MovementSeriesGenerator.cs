using UnityEngine;

namespace Contents.Motors.Commons.Series.MovementSeriesGenerator
{
    /// <summary>
    /// Series of pictures where a piece moves across a board.
    /// </summary>
    public class MovementSeriesGenerator
    {
        public enum MovementInitializationType
        {
            /// <summary>Each piece is put at its position inside its picture.</summary>
            localPosition
        }

        public class MovementSeriesParameters : SeriesParameters<Vector3>
        {
            public MovementSeriesParameters(int totalImages, Vector3[] movements, Transform parent, MovementInitializationType initializationType, bool differentObjects = false, int totalObjectsToUse = 1)
                : base(totalImages, movements, parent, differentObjects, totalObjectsToUse)
            {
                InitializationType = initializationType;
            }

            public MovementInitializationType InitializationType { get; }
        }
    }
}
