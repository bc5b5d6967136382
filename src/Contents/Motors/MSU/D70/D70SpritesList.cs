/*
 * Asset created in the editor that holds the oriented sprites D70VariationBlock takes its
 * statement sprites from.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MSU.D70
{
    [CreateAssetMenu(fileName = "D70SpritesList", menuName = "ScriptableObjects/D70/D70SpritesList", order = 1)]
    public class D70SpritesList : ScriptableObject
    {
        [SerializeField] private List<OrientedSprite> _usedSprites;

        public List<OrientedSprite> UsedSprites => _usedSprites;
    }
}
