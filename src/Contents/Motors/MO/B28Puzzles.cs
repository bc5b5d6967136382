/*
 * Stores puzzle sprite sets in an asset and returns one set per request, chosen at random among
 * the sets that have exactly the requested number of pieces. Initialize must run before
 * GetPuzzleSprites, because it fills the lookup that groups sets by sprite count. A queue of used
 * indexes stops repeated requests for the same piece count from returning a set again until every
 * set of that size has been used. Asking for a different count clears that history.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MO
{
    [CreateAssetMenu(fileName = "B28Puzzle", menuName = "ScriptableObjects/MO/B28Puzzle", order = 1)]
    public class B28Puzzles : ScriptableObject
    {
        [Serializable]
        private struct PuzzleSprite
        {
            [SerializeField]
            private Sprite[] _sprites;
            public Sprite[] Sprites => _sprites;
            public int NumberSprites => _sprites.Length;
        }
    
        [SerializeField]
        private PuzzleSprite[] _puzzleSprites;
    
        /// <summary>
        /// Not marked for serialization. Initialize fills it from _puzzleSprites, keyed by each
        /// set's sprite count.
        /// </summary>
        private Dictionary<int, List<PuzzleSprite>> _puzzleSpritesByNumberCards = new Dictionary<int, List<PuzzleSprite>>();
        private int _lastNumberPuzzleParts;
        
        private Queue<int> _unrepetitiveRandoms = new Queue<int>(); 

        public void Initialize()
        {
            foreach (PuzzleSprite sprite in _puzzleSprites)
            {
                if (!_puzzleSpritesByNumberCards.ContainsKey(sprite.NumberSprites))
                {
                    _puzzleSpritesByNumberCards[sprite.NumberSprites] = new List<PuzzleSprite>();
                }
            
                _puzzleSpritesByNumberCards[sprite.NumberSprites].Add(sprite);
            }
        }

        public Sprite[] GetPuzzleSprites(int numberPuzzleParts)
        {
            if (!CheckExactNumberPartsExist(numberPuzzleParts))
            {
                Debug.LogError("No puzzle with the exact number of "+numberPuzzleParts+" exists in the scriptable object");
                // Callers receive null when no set has exactly this many sprites.
                return null;
            }
            
            CheckDifferentNumberPuzzleParts(numberPuzzleParts);
            
            int randomIndex = GetUnrepetitiveRandom(0, _puzzleSpritesByNumberCards[numberPuzzleParts].Count);

            return _puzzleSpritesByNumberCards[numberPuzzleParts][randomIndex].Sprites;
        }

        private void CheckDifferentNumberPuzzleParts(int numberPuzzleParts)
        {
            if (_lastNumberPuzzleParts != numberPuzzleParts)
            {
                _lastNumberPuzzleParts = numberPuzzleParts;
                _unrepetitiveRandoms.Clear();
            }
        }
        
        private int GetUnrepetitiveRandom(int min, int max)
        {
            // Clears the history once every index in [min, max) has been used. With 3 sets of one
            // size, three calls return 0, 1 and 2 in some order, and the fourth call starts a
            // fresh cycle.
            if (_unrepetitiveRandoms.Count == max - min)
            {
                _unrepetitiveRandoms.Clear();
            }

            int random;
            do
            {
                // The integer Random.Range excludes max. After the check above, at least one index
                // is unused, so the loop can end.
                random = UnityEngine.Random.Range(min, max);
            }
            while (_unrepetitiveRandoms.Contains(random));
            _unrepetitiveRandoms.Enqueue(random);

            return random;
        }
        
        private bool CheckExactNumberPartsExist(int numberParts) => _puzzleSpritesByNumberCards.ContainsKey(numberParts);
    }
}
