/*
 * Maps each B27VariationBlock sprite theme to its inspector-assigned sprite list. The getter
 * builds a new dictionary on every access, holding the same list objects. B27VariationBlock uses
 * indexes 0 to 6, so each list needs at least seven sprites.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MSU
{
    public class ImageLibrary : MonoBehaviour
    {
        public Dictionary<B27VariationBlock.SpriteTag, List<Sprite>> SpritesLibrary
        {
            get
            {
                Dictionary<B27VariationBlock.SpriteTag,List<Sprite>> dict = new Dictionary<B27VariationBlock.SpriteTag, List<Sprite>>();
                dict.Add(B27VariationBlock.SpriteTag.Fruits, _fruitSprites);
                dict.Add(B27VariationBlock.SpriteTag.GeometricAnimated, _geometryAnimatedSprites);
                return dict;
            }
        }

        [SerializeField] private List<Sprite> _fruitSprites;
        [SerializeField] private List<Sprite> _geometryAnimatedSprites;

    }
}
