using UnityEngine;

namespace Contents.Motors.Commons
{
    /// <summary>
    /// Scene component that motor 2 keeps a reference to for the rectangular multiplication
    /// model; its points are RectangularModelGeneratorPoint components.
    /// </summary>
    public class RectangularModelGenerator : MonoBehaviour
    {
    }
}
