/*
 * Parses one map cell's text code into its tile data. The constructor strips spaces and reads the
 * string from left to right using _readCharCount, a cursor that GetBaseSprite and GetLevel each
 * advance by the length of the piece they read. The pieces are a base sprite id, then a two-digit
 * unlock level, then the unlocked sprite id. Sprite ids are looked up by absolute value, and a
 * leading minus marks the sprite as flipped. Codes shorter than three characters leave every
 * property at its default.
 */
using Core.CityBuilder;
using System.Collections.Generic;
using UnityEngine;

namespace Core.CityBuilder
{
    public class CBRawElementDefinition : ICBElement, ICBHasIsometricPosition
    {
        public struct TileSpriteData
        {
            public Sprite Sprite { get; }
            public bool IsFlipped { get; }

            public TileSpriteData(Sprite sprite, bool isFlipped)
            {
                this.Sprite = sprite;
                this.IsFlipped = isFlipped;
            }
        }

        private const int SPRITE_ID_LENGTH = 3;
        private const int LEVEL_LENGTH = 2;
        /// <summary>
        /// Read cursor into the space-stripped code; it starts at 0 and only moves forward, so the
        /// three reads must happen in this order.
        /// </summary>
        private int _readCharCount = 0;
        private string _errorLogSuffix;

        public Sprite BaseSprite { get; }
        public bool IsBaseSpriteFlipped { get; }

        public bool IsUnlockable { get; }
        public int UnlockLevel { get; }
        public Sprite UnlockedSprite { get; }
        public bool IsUnlockedSpriteFlipped { get; }

        public bool HoldsNormalBuildings { get; }
        public bool HoldsSpecialBuildings { get; }
        public bool HoldsBeachBuildings { get; }

        public int Row { get; private set; }
        public int Column { get; private set; }
        public Vector3 Position { get => new Vector2(Column, Row); }

        public CBRawElementDefinition(Dictionary<int, Sprite> spriteCollection, string rawElement, int column, int row)
        {
            Row = row;
            Column = column;
            // Row and column are shown 1-based in log messages; for example, row 0, column 4 gives
            // "Found at row: 1, column: 5".
            _errorLogSuffix = " /// Found at row: " + (row + 1) + ", column: " + (column + 1);

            rawElement = rawElement.Replace(" ", string.Empty);
            if (rawElement.Length < SPRITE_ID_LENGTH) return;

            // A 3- or 4-character code holds only a base sprite and no unlock data; for example,
            // "-012" parses to -12, which gives sprite 12, flipped.
            if (rawElement.Length == SPRITE_ID_LENGTH || rawElement.Length == 4)
            {
                (BaseSprite, IsBaseSpriteFlipped) = GetBaseSprite(spriteCollection, rawElement);
                return;
            }

            // Longer codes must hold all three parts. Each id is 4 characters when it starts with
            // a minus and 3 otherwise, and Substring throws if the code ends before a part.
            // Example: "00105003" reads base "001", level "05" (unlockable) and unlocked "003",
            // while "-00105-003" gives the same ids with both sprites flipped.
            string newRawElement = (rawElement.Substring(_readCharCount, 1) == "-") ? rawElement.Substring(_readCharCount, LEVEL_LENGTH + 2) : rawElement.Substring(_readCharCount, SPRITE_ID_LENGTH);
            (BaseSprite, IsBaseSpriteFlipped) = GetBaseSprite(spriteCollection, newRawElement);

            // These compare the raw id text, so a flipped "-001" sets none of the three flags.
            HoldsNormalBuildings = newRawElement == "001";
            HoldsSpecialBuildings = newRawElement == "002";
            HoldsBeachBuildings = newRawElement == "118";

            UnlockLevel = GetLevel(rawElement.Substring(_readCharCount, LEVEL_LENGTH));
            // A level that fails to parse becomes -1, so both that and "00" leave the cell not
            // unlockable.
            IsUnlockable = UnlockLevel > 0;
            string newUnlockedRawElement = (rawElement.Substring(_readCharCount, 1) == "-") ? rawElement.Substring(_readCharCount, LEVEL_LENGTH + 2) : rawElement.Substring(_readCharCount, SPRITE_ID_LENGTH);
            (Sprite, bool) unlockedSpriteData = GetBaseSprite(spriteCollection, newUnlockedRawElement);
            UnlockedSprite = unlockedSpriteData.Item1;
            IsUnlockedSpriteFlipped = unlockedSpriteData.Item2;
        }

        private (Sprite,bool) GetBaseSprite(Dictionary<int, Sprite> spriteCollection, string rawElement)
        {
            _readCharCount += rawElement.Length;
            Sprite sprite = null;
            int result;
            // On a parse failure, result is 0, so the sprite stays null and is reported as not
            // flipped; because the lookup uses the absolute value, "-003" and "003" map to the
            // same sprite.
            if (int.TryParse(rawElement, out result))
            {
                int id = Mathf.Abs(result);
                if (spriteCollection.ContainsKey(id))
                {
                    sprite = spriteCollection[id];
                }
                else
                {
                    sprite = null;
                    Debug.LogError("unknown sprite : " + rawElement + ". Applying default sprite 003" + _errorLogSuffix);
                }                
            }
            else
                Debug.LogError("could not read sprite name as a number: " + rawElement + _errorLogSuffix);

            return (sprite,result<0);
        }

        private int GetLevel(string rawLevel)
        {
            _readCharCount += rawLevel.Length;
            int level;
            if (!int.TryParse(rawLevel, out level))
                level = -1;

            return level;
        }
    }
}
