/*
 * Holds inspector-assigned assets for the ordering game, grouped by exercise family and exposed
 * read-only to variation blocks through MOVariationBlock.Resources.
 */
using Contents.Motors.Commons;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class MOResources : MonoBehaviour
    {
        [SerializeField] private GameObject _smallToBigTitle;
        [SerializeField] private GameObject _bigToSmallTitle;
        [Space(5f), Header("Reference Variation")] [SerializeField]
        private Sprite _spriteTest;

        [SerializeField] private GameObject _prefabTest;

        [Space(5f), Header("B28")] 
        [SerializeField] private B28Puzzles _b28Puzzles;

        [Space(5f), Header("A178")] 
        [SerializeField] private GameObject _numberAsSprites;

        [Space(5f), Header("D69")] 
        [SerializeField] private D69Sprites _d69Sprites;
        
        [Space(5f), Header("B24")]
        [SerializeField] private GameObject _paintSprite;

        [Space(5f), Header("B29")]
        [SerializeField] private B29Puzzles _b29Puzzles;

        /// <summary>
        /// Title prefabs, chosen by order type and instantiated into the title container.
        /// </summary>
        public GameObject SmallToBigTitle => _smallToBigTitle;
        public GameObject BigToSmallTitle => _bigToSmallTitle;
        public Sprite SpriteTest => _spriteTest;
        public GameObject PrefabTest => _prefabTest;

        public B28Puzzles B28Puzzles => _b28Puzzles;
        /// <summary>
        /// A GameObject rather than a component; A178VariationBlock fetches NumberAsSprites from it
        /// and initialises it each time its variation starts.
        /// </summary>
        public GameObject NumberAsSprites => _numberAsSprites;
        public D69Sprites D69Sprites => _d69Sprites;
        public GameObject PaintSprite => _paintSprite;

        public B29Puzzles B29Puzzles => _b29Puzzles;
    }
}
