/*
 * Holds the sequences for B29VariationBlock as a serialized array of prefab arrays. Initialize
 * copies each entry's array reference into a new list in serialized order, one element per
 * sequence, and keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MO
{
    [CreateAssetMenu(fileName = "B28Puzzle", menuName = "ScriptableObjects/MO/B29Puzzle", order = 1)]
    public class B29Puzzles : ScriptableObject
    {
        [Serializable]
        private struct PuzzleSprite
        {
            [SerializeField]
            private GameObject[] _sprites;
            public GameObject[] Sprites => _sprites;
        }
    
        [SerializeField]
        private PuzzleSprite[] _puzzleSprites;

        public List<GameObject[]> Initialize()
        {
            List<GameObject[]> spritesForSequences = new List<GameObject[]>(); 
            
            foreach (PuzzleSprite sprite in _puzzleSprites)
            {
                spritesForSequences.Add(sprite.Sprites);
            }

            return spritesForSequences;
        }
    }
}
