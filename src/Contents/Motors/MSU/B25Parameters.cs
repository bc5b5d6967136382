/*
 * Generates the statement sequence for a pattern round. A drawing-order string is picked, each
 * distinct letter in it is bound to a sprite, color and size, and the letters are repeated
 * cyclically to fill NumStatementImages entries in PatternImageParameters. ShapePatternOptions
 * decides whether shape, color and size vary between letters; an attribute that does not vary is
 * shared by all letters. Generate clears earlier results first, so one instance can be regenerated
 * every round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Contents.Motors.Commons.ShapePattern;
using Utils;
using CategorizedSprite;

namespace Contents.Motors.MSU
{
    public class B25Parameters
    {
        private readonly float[] SPRITE_SIZE = new float[] { 0.8f, 0.6f };

        public int NumStatementImages { get; }
        public SpriteType[] SpriteTypes { get; }
        public List<ShapePatternOption> ShapePatternOptions { get; }
        
        public ShapePatternHiddenType ShapePatternHiddenType { get; }
        
        public ExtraOptionType[] ExtraOptionTypes { get; }

        public List<PatternImageParameters> PatternImageParameters { get; }
        
        public ButtonsConfiguration ButtonsConfiguration { get; }

        private string[] _patterns;
        private string _selectedPattern;
        private SpriteType _spriteType;
        private Dictionary<char, CategorizedSprite.CategorizedSprite> _patternVariableToCategorizedSprites;
        private List<Sprite> _sprites;
        private Dictionary<char, int> _patternValuetToId;
        private Dictionary<char, Color> _patternVariableToColor;
        private Dictionary<char, float> _patternVariableToSize;

        /// <summary>
        /// extraOptions defaults to an empty array so it can always be iterated. drawingOrders and
        /// buttonsConfiguration are stored exactly as passed.
        /// </summary>
        public B25Parameters(int numStatementImages, SpriteType[] spriteTypes, List<ShapePatternOption> shapePatternOptions, ShapePatternHiddenType hiddenType, ExtraOptionType[] extraOptions = null, string[] drawingOrders = null, ButtonsConfiguration buttonsConfiguration = null)
        {
            NumStatementImages = numStatementImages;
            SpriteTypes = spriteTypes;
            ShapePatternOptions = shapePatternOptions;
            ShapePatternHiddenType = hiddenType;
            ExtraOptionTypes = extraOptions ?? new ExtraOptionType[0];
            _patterns = drawingOrders;
            ButtonsConfiguration = buttonsConfiguration;
            
            PatternImageParameters = new List<PatternImageParameters>();
            _sprites = new List<Sprite>();
            _patternValuetToId = new Dictionary<char, int>();
            _patternVariableToColor = new Dictionary<char, Color>();
            _patternVariableToSize = new Dictionary<char, float>();
        }

        /// <summary>
        /// Pattern and sprite type must be chosen before AssignIdToPatternValue and
        /// InitPatternVariableToSprite, because both walk _selectedPattern and read _spriteType.
        /// </summary>
        public void Generate(Dictionary<SpriteType, List<CategorizedSprite.CategorizedSprite>> spritesContainer)
        {
            Clear();
            SelectPattern();
            SelectSpriteType();
            AssignIdToPatternValue();
            _patternVariableToCategorizedSprites = InitPatternVariableToSprite(spritesContainer);

            // Letters repeat cyclically; for example, pattern "AB" with five images gives A, B, A,
            // B, A.
            for (int i = 0; i < NumStatementImages; i++)
            {
                char variable = _selectedPattern[i % _selectedPattern.Length];
                CategorizedSprite.CategorizedSprite categorizedSprite = _patternVariableToCategorizedSprites[variable];
                PatternImageParameters.Add(new PatternImageParameters(categorizedSprite, _patternVariableToColor[variable], _patternVariableToSize[variable]));
            }
        }

        private void Clear()
        {
            // Needed because the maps below are filled with Add, which throws on a key left over
            // from a previous round.
            PatternImageParameters.Clear();
            _sprites.Clear();
            _patternValuetToId.Clear();
            _patternVariableToColor.Clear();
            _patternVariableToSize.Clear();
        }

        private void SelectPattern()
        {
            _selectedPattern = UtilFunctions.GetRandomFromCollection(_patterns);
        }

        private void SelectSpriteType()
        {
            _spriteType = UtilFunctions.GetRandomFromCollection(SpriteTypes);
        }

        private void AssignIdToPatternValue()
        {
            int id = 0;
            // When shapes are geometric but color does not vary, every letter keeps this first
            // color.
            Color color = UtilFunctions.GetRandomFromCollection(Definitions.Colors.VARIATION_SPRITE_COLOR_PALETTE);
            
            foreach (char variable in _selectedPattern)
            {
                if (!_patternValuetToId.ContainsKey(variable))
                {
                    _patternValuetToId.Add(variable, id);

                    // Non-geometric sprites are always left white.
                    if (_spriteType != SpriteType.GeometricShapes)
                    {
                        color = Color.white;
                    }
                    else if (ShapePatternOptions.Contains(ShapePatternOption.Color))
                    {
                        // Each new letter gets a palette color that no earlier letter has.
                        do
                        {
                            color = UtilFunctions.GetRandomFromCollection(Definitions.Colors.VARIATION_SPRITE_COLOR_PALETTE);
                        } while (_patternVariableToColor.ContainsValue(color));
                    }
                    
                    _patternVariableToColor.Add(variable, color);

                    float size;
                    // The first letter always keeps size 1. With the Size option, later letters
                    // draw from 0.8 and 0.6 without reuse, so for "ABC", A is 1 and B and C take
                    // the two smaller sizes in random order.
                    if (ShapePatternOptions.Contains(ShapePatternOption.Size) && id != 0)
                    {
                        do
                        {
                            size = UtilFunctions.GetRandomFromCollection(SPRITE_SIZE);
                        } while (_patternVariableToSize.ContainsValue(size));
                    }
                    else
                    {
                        size = 1f;
                    }
                    
                    _patternVariableToSize.Add(variable, size);
                    
                    id++;
                }
            }
        }

        private Dictionary<char, CategorizedSprite.CategorizedSprite> InitPatternVariableToSprite(Dictionary<SpriteType, List<CategorizedSprite.CategorizedSprite>> spritesContainer)
        {
            Dictionary<char, CategorizedSprite.CategorizedSprite> result = new Dictionary<char, CategorizedSprite.CategorizedSprite>();
            // Without the Shape option, this single random sprite is shared by every letter.
            CategorizedSprite.CategorizedSprite sprite = UtilFunctions.GetRandomFromCollection(spritesContainer[_spriteType]);
            
            foreach (char variable in _selectedPattern)
            {
                if (!result.ContainsKey(variable))
                {
                    if (ShapePatternOptions.Contains(ShapePatternOption.Shape))
                    {
                        // Retries until the sprite differs from those already bound to earlier
                        // letters.
                        do
                        {
                            sprite = UtilFunctions.GetRandomFromCollection(spritesContainer[_spriteType]);
                        } while (result.ContainsValue(sprite));
                    }

                    result.Add(variable, sprite);
                }
            }
            return result;
        }
    }
}
