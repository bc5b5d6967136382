/*
 * Maps each distinct character of the selected pattern string to a sprite, a color and a scale,
 * then turns a pattern into a list of image parameters by looking up each character. Init must run
 * first: it stores the sprite pool and the selected parameters and builds all three maps from
 * SelectedPattern. The pattern option flags and the sprite type decide whether distinct characters
 * get distinct sprites, colors and sizes or share one. GenerateParametersFromPattern throws
 * KeyNotFoundException for any character that was not in SelectedPattern when Init ran.
 */
using System.Collections.Generic;
using Contents.Motors.MSU;
using UnityEngine;
using Utils;


namespace Contents.Motors.Commons.ShapePattern
{
    public class ShapePatternGenerator
    {
        /// <summary>
        /// Scales for characters after the first when sizes vary. The first character always keeps
        /// scale 1.
        /// </summary>
        private readonly float[] SCACLED_IMAGE_SIZES = { .7f, .4f };

        private List<CategorizedSprite.CategorizedSprite> _categorizedSprites;
        private B26Parameters _selectedParameter;

        private Dictionary<char, CategorizedSprite.CategorizedSprite> _patternSprites;
        private Dictionary<char, Color> _patternColors;
        private Dictionary<char, float> _patternSizes;

        /// <summary>
        /// Builds the maps in a fixed order: sprites, then colors, then sizes. Each one reads only
        /// the stored parameters.
        /// </summary>
        public void Init(List<CategorizedSprite.CategorizedSprite> categorizedSprites, B26Parameters selectedParameter)
        {
            _categorizedSprites = categorizedSprites;
            _selectedParameter = selectedParameter;

            _patternSprites = GenerateCategorizedSprites();
            _patternColors = GeneratePatternColors();
            _patternSizes = GeneratePatternSizes();
        }

        public List<PatternImageParameters> GenerateParametersFromPattern(string pattern)
        {
            List<PatternImageParameters> parameters = new List<PatternImageParameters>();

            foreach (char token in pattern)
            {
                // Adds one entry per character, in order, so repeated characters reuse the same
                // values. For example, "ABA" yields A, B, A, and the first and third entries are
                // the same.
                parameters.Add(new PatternImageParameters(_patternSprites[token], _patternColors[token], _patternSizes[token]));
            }

            return parameters;
        }

        private Dictionary<char, CategorizedSprite.CategorizedSprite> GenerateCategorizedSprites()
        {
            Dictionary<char, CategorizedSprite.CategorizedSprite> processedSprites = new Dictionary<char, CategorizedSprite.CategorizedSprite>();

            // Without the Shape option, this single pick is shared by every character. With it,
            // the pick is replaced inside the loop.
            CategorizedSprite.CategorizedSprite randomCategorizedImage = UtilFunctions.GetRandomFromCollection(_categorizedSprites);

            foreach (char token in _selectedParameter.SelectedPattern)
            {
                if (processedSprites.ContainsKey(token))
                {
                    continue;
                }

                if (_selectedParameter.SelectedPatternOptions.Contains(ShapePatternOption.Shape))
                {
                    // Redraws until it finds a sprite not yet given to another character, so the
                    // pool needs at least as many sprites as the pattern has distinct characters,
                    // or the loop never ends.
                    do
                    {
                        randomCategorizedImage = UtilFunctions.GetRandomFromCollection(_categorizedSprites);
                    } while (processedSprites.ContainsValue(randomCategorizedImage));
                }

                processedSprites.Add(token, randomCategorizedImage);
            }

            return processedSprites;
        }

        private Dictionary<char, float> GeneratePatternSizes()
        {
            Dictionary<char, float> processedSizes = new Dictionary<char, float>();

            if (_selectedParameter.SelectedSpriteType == SpriteType.GeometricShapes && _selectedParameter.SelectedPatternOptions.Contains(ShapePatternOption.Size))
            {
                for (int i = 0; i < _selectedParameter.SelectedPattern.Length; i++)
                {
                    if (processedSizes.ContainsKey(_selectedParameter.SelectedPattern[i]))
                    {
                        continue;
                    }

                    // Tests the position, not the character, so the pattern's first character gets
                    // scale 1. For example, with "ABAC" A gets 1, and B and C each get one of 0.7
                    // and 0.4, different from each other.
                    if (i == 0)
                    {
                        processedSizes.Add(_selectedParameter.SelectedPattern[i], 1f);
                        continue;
                    }

                    float randomScale;
                    // Only ends on an unused scale. With scale 1 and two listed scales, the
                    // pattern can hold at most three distinct characters here.
                    do
                    {
                        randomScale = UtilFunctions.GetRandomFromCollection(SCACLED_IMAGE_SIZES);
                    } while (processedSizes.ContainsValue(randomScale));

                    processedSizes.Add(_selectedParameter.SelectedPattern[i], randomScale);
                }
            }
            else
            {
                // Without size variation, or for non-geometric sprites, every character keeps
                // scale 1.
                foreach (char token in _selectedParameter.SelectedPattern)
                {
                    if (processedSizes.ContainsKey(token))
                    {
                        continue;
                    }

                    processedSizes.Add(token, 1f);
                }
            }

            return processedSizes;
        }

        private Dictionary<char, Color> GeneratePatternColors()
        {
            Dictionary<char, Color> processedColors = new Dictionary<char, Color>();

            if (_selectedParameter.SelectedSpriteType == SpriteType.GeometricShapes && _selectedParameter.SelectedPatternOptions.Contains(ShapePatternOption.Color))
            {
                for (int i = 0; i < _selectedParameter.SelectedPattern.Length; i++)
                {
                    if (processedColors.ContainsKey(_selectedParameter.SelectedPattern[i]))
                    {
                        continue;
                    }

                    Color randomColor;
                    // Redraws until each character has a different color, so the color palette
                    // needs at least as many distinct colors as the pattern has distinct
                    // characters.
                    do
                    {
                        randomColor = UtilFunctions.GetRandomFromCollection(Definitions.Colors.VARIATION_SPRITE_COLOR_PALETTE);
                    } while (processedColors.ContainsValue(randomColor));

                    processedColors.Add(_selectedParameter.SelectedPattern[i], randomColor);
                }
            }
            else
            {
                // Non-geometric sprites are set to white. Geometric shapes without the Color
                // option share one random color across all characters.
                Color randomColor = _selectedParameter.SelectedSpriteType != SpriteType.GeometricShapes ? Color.white : UtilFunctions.GetRandomFromCollection(Definitions.Colors.VARIATION_SPRITE_COLOR_PALETTE);

                foreach (char token in _selectedParameter.SelectedPattern)
                {
                    if (processedColors.ContainsKey(token))
                    {
                        continue;
                    }

                    processedColors.Add(token, randomColor);
                }
            }

            return processedColors;
        }
    }
}
