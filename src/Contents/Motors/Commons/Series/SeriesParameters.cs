using UnityEngine;

namespace Contents.Motors.Commons.Series
{
    /// <summary>
    /// What every picture series has: how many pictures, the values they cycle through and where
    /// they go. A picture is made of TotalObjects objects; with DifferentObjects each picture is
    /// one cell holding its objects (the children of the prefab), otherwise every object is a
    /// cell of its own. Object j of the series, counting across pictures, takes value j.
    /// </summary>
    public abstract class SeriesParameters<T>
    {
        protected SeriesParameters(int totalImages, T[] values, Transform parent, bool differentObjects, int totalObjectsToUse)
        {
            TotalImages = totalImages;
            Values = values;
            Parent = parent;
            DifferentObjects = differentObjects;
            TotalObjects = totalObjectsToUse;
        }

        public int TotalImages { get; }
        public T[] Values { get; }
        public Transform Parent { get; }
        public bool DifferentObjects { get; }
        public int TotalObjects { get; }
    }
}
