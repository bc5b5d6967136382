/*
 * Holds a serialized sprite array and exposes it through a getter, for D69VariationBlock to pick
 * from.
 */
using UnityEngine;

namespace Contents.Motors.MO
{
    [CreateAssetMenu(fileName = "D69Sprites", menuName = "ScriptableObjects/MO/D69Sprites", order = 1)]
    public class D69Sprites : ScriptableObject
    {
        [SerializeField]
        private Sprite[] _sprites;
        public Sprite[] Sprites => _sprites;
    }
}
