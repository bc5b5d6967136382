using UnityEngine;

namespace Contents.Motors.Commons.RandomSpriteGenerator
{
    /// <summary>
    /// A set of colours a random figure paints its parts with, in the order the figure uses them.
    /// </summary>
    [CreateAssetMenu(fileName = "Palette", menuName = "Motors/Random sprite palette")]
    public class Palette : ScriptableObject
    {
        [SerializeField]
        private Color[] _colors;

        public Color[] Colors => _colors;
    }
}
