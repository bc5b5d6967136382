using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.Series
{
    /// <summary>
    /// One cell of a generated series and the images of its objects, in series order.
    /// </summary>
    public class ColorShapeSeriesComponents
    {
        public ColorShapeSeriesComponents(GameObject gameObject, Image[] componentImages)
        {
            GameObject = gameObject;
            ComponentImages = componentImages;
        }

        public GameObject GameObject { get; }
        public Image[] ComponentImages { get; }
    }
}
