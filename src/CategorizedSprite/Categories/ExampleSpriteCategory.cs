/*
 * Category holding a species string, a height, a weight and a Tets value. Each is set in the
 * inspector and exposed only through a getter property.
 */
using UnityEngine;

namespace CategorizedSprite.Categories
{
    [System.Serializable]
    public class ExampleSpriteCategory : SpriteCategory
    {
        public enum Tets
        {
            Megatet,
            Supertet
        }
        
        [SerializeField] private string _species;
        [SerializeField] private float _height;
        [SerializeField] private float _weight;
        /// <summary>
        /// Saved as the enum's integer, so reordering the Tets members changes which value existing
        /// assets load.
        /// </summary>
        [SerializeField] private Tets _tetType;

        public string Species => _species;
        public float Height => _height;
        public float Weight => _weight;
        public Tets TetType => _tetType;
    }
}
