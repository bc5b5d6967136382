/*
 * Builds the option list for a pattern round's answer buttons from an already generated
 * B25Parameters. Generate first collects the distinct image parameters of the pattern, then fills
 * the remaining button slots with distractors built from those images, and finally shuffles
 * everything into Parameters. The ExtraOptionTypes of the pattern decide which kind of distractor
 * fills each slot. Downgrade and switch distractors are retried until they differ from every
 * pattern image and from earlier distractors. The color-adding options share one extra color that
 * no pattern image uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Contents.Motors.Commons.ShapePattern;
using Utils;

namespace Contents.Motors.MSU
{
    public class B25ButtonParameters
    {
        private const float SMALL_SCALE = 0.4f;
        
        public List<PatternImageParameters> Parameters { get; }
        /// <summary>
        /// Palette for the extra distractor color. A color is taken from it only when no pattern
        /// image already has that color.
        /// </summary>
        public List<Color> InfantilColors = new List<Color>
        {
            new Color(0.87f,0.54f,0.71f),
            new Color(0.77f,0.46f,0.8f),
            new Color(0.27f,0.27f,0.53f),
            new Color(0.44f,0.44f,0.93f),
            new Color(0.51f,0.79f,0.89f),
            new Color(0f,0.71f,0.54f),
            new Color(0.56f,0.8f,0.33f),
            new Color(1f,0.89f,0.36f),
            new Color(0.99f,0.69f,0.5f),
            new Color(0.97f,0.48f,0.48f),
            new Color(0.63f,0.56f,0.62f),
            new Color(0.67f,0.74f,0.69f)
        };
        
        private readonly int _numButtons;
        /// <summary>
        /// Template for the Add distractors. It starts as the first pattern image's sprite in white
        /// at full scale, and each Add case replaces it while keeping that sprite.
        /// </summary>
        private PatternImageParameters _extraParameter;
        private B25Parameters _selectedParameter;
        private List<PatternImageParameters> _differentParametersExisting;
        /// <summary>
        /// Black means no extra color has been chosen yet. Once chosen, the color is reused, so
        /// AddColor and AddColorSize in the same round share it.
        /// </summary>
        private Color _extraColor;

        public B25ButtonParameters(int numButtons, B25Parameters selectedParameter)
        {
            _extraColor = Color.black;
            _numButtons = numButtons;
            _selectedParameter = selectedParameter;
            Parameters = new List<PatternImageParameters>();
            _differentParametersExisting = new List<PatternImageParameters>();
           
            _extraParameter = new PatternImageParameters(selectedParameter.PatternImageParameters[0].CategorizedSprite, Color.white, 1f);
        }

        public void Generate()
        {
            GetDifferentParametersExisting();
            GenerateParametersForButtons();
        }

        private void GetDifferentParametersExisting()
        {
            // Keeps values that are distinct under ==, in first-seen order; for example, a pattern
            // A B A yields A, B.
            foreach (PatternImageParameters parameter in _selectedParameter.PatternImageParameters)
            {
                bool same = false;
                foreach (PatternImageParameters differentParameterExisting in _differentParametersExisting)
                {
                    if (parameter == differentParameterExisting)
                    {
                        same = true;
                        break;
                    }
                }
                
                if (!same)
                {
                    _differentParametersExisting.Add(parameter);
                }
            }
        }

        private void GenerateParametersForButtons()
        {
            List<PatternImageParameters> extraOptionParameters = InitExtraOptionParameters();

            for (int i = 0; i < _differentParametersExisting.Count; i++)
            {
                Parameters.Add(_differentParametersExisting[i]);
            }
           
            // Only as many distractors as there are free slots are taken, from the front of the
            // list in ExtraOptionTypes order. With four buttons and two distinct images, the first
            // two distractors are used. ExtraOptionTypes must supply at least that many entries.
            // When the distinct images already fill the buttons, no distractors are added.
            for (int i = 0; i < _numButtons - _differentParametersExisting.Count; i++)
            {
                Parameters.Add(extraOptionParameters[i]);
            }
            
            // Shuffled so the pattern's own images do not always come first.
            UtilFunctions.ShuffleList(Parameters);
        }

        private List<PatternImageParameters> InitExtraOptionParameters()
        {
            List<PatternImageParameters> extraOptionParameters = new List<PatternImageParameters>();
            
            foreach (ExtraOptionType extraOptionType in _selectedParameter.ExtraOptionTypes)
            {
                int index = 0;
                
                switch (extraOptionType)
                {
                    // Tries each pattern image in turn at SMALL_SCALE and keeps the first one that
                    // is neither a pattern image nor an earlier distractor.
                    case ExtraOptionType.Downgrade:
                        index = 0;
                        PatternImageParameters downgradeParameters;
                        do
                        {
                            downgradeParameters = new PatternImageParameters(_selectedParameter.PatternImageParameters[index].CategorizedSprite, _selectedParameter.PatternImageParameters[index].Color, SMALL_SCALE);
                            index++;
                        } while (ListContainsValue(extraOptionParameters, downgradeParameters));
                        
                        extraOptionParameters.Add(downgradeParameters);
                        break;
                    case ExtraOptionType.AddColor:
                        if (_extraColor == Color.black)
                        {
                            _extraColor = GetNotTakenColor();
                        }
                        
                        // Full-scale copy of the template sprite in the extra color.
                        _extraParameter = new PatternImageParameters(_extraParameter.CategorizedSprite, _extraColor, 1f);
                        extraOptionParameters.Add(_extraParameter);
                        break;
                    case ExtraOptionType.AddSize:
                        // Keeps the first pattern image's color and shrinks it to SMALL_SCALE.
                        _extraParameter = new PatternImageParameters(_extraParameter.CategorizedSprite, _selectedParameter.PatternImageParameters[0].Color, SMALL_SCALE);
                        extraOptionParameters.Add(_extraParameter);
                        break;
                    case ExtraOptionType.AddColorSize:
                        if (_extraColor == Color.black)
                        {
                            _extraColor = GetNotTakenColor();
                        }
                        
                        _extraParameter = new PatternImageParameters(_extraParameter.CategorizedSprite, _extraColor, SMALL_SCALE);
                        extraOptionParameters.Add(_extraParameter);
                        break;
                    // Sprite and size come from image index, and the color comes from the next
                    // image, wrapping by modulo. For a pattern of red A and blue B, the first
                    // candidate is A's sprite in blue. Candidates are retried with the next index
                    // until one is new.
                    case ExtraOptionType.SwitchColor:
                        index = 0;
                        PatternImageParameters parameter;
                        do
                        {
                            parameter = new PatternImageParameters(_selectedParameter.PatternImageParameters[index % _selectedParameter.PatternImageParameters.Count].CategorizedSprite, _selectedParameter.PatternImageParameters[(1 + index) % _selectedParameter.PatternImageParameters.Count].Color, _selectedParameter.PatternImageParameters[index % _selectedParameter.PatternImageParameters.Count].Size);
                            index++;
                        } while (ListContainsValue(extraOptionParameters, parameter));
                        
                        extraOptionParameters.Add(parameter);
                        break;
                    // Same walk as SwitchColor, except the next image supplies the size instead of
                    // the color.
                    case ExtraOptionType.SwitchSize:
                        index = 0;
                        do
                        {
                            parameter = new PatternImageParameters(_selectedParameter.PatternImageParameters[index % _selectedParameter.PatternImageParameters.Count].CategorizedSprite, _selectedParameter.PatternImageParameters[index % _selectedParameter.PatternImageParameters.Count].Color, _selectedParameter.PatternImageParameters[(1 + index) % _selectedParameter.PatternImageParameters.Count].Size);
                            index++;
                        } while (ListContainsValue(extraOptionParameters, parameter));
                        
                        extraOptionParameters.Add(parameter);
                        break;
                    default:
                        // Any ExtraOptionType value without a case here stops generation with an
                        // exception.
                        throw new ArgumentOutOfRangeException();
                }
            }
            return extraOptionParameters;
        }

        /// <summary>
        /// Returns true when the candidate equals an existing distractor or any image of the
        /// pattern itself. Both checks are needed so a distractor never repeats a pattern image or
        /// another distractor.
        /// </summary>
        private bool ListContainsValue(List<PatternImageParameters> list, PatternImageParameters parameters)
        {
            foreach (PatternImageParameters tempParameter in list)
            {
                if (tempParameter == parameters)
                {
                    return true;
                }
            }
            
            foreach (PatternImageParameters tempParameter in _selectedParameter.PatternImageParameters)
            {
                if (tempParameter == parameters)
                {
                    return true;
                }
            }
            
            return false;
        }

        private Color GetNotTakenColor()
        {
            Color color;
            do
            {
                // Draws again until the color differs from every pattern image's color.
                color = UtilFunctions.GetRandomFromCollection(InfantilColors);
            } while (ColorAssignedInList(color));

            return color;
        }

        private bool ColorAssignedInList(Color color)
        {
            for (int i = 0; i < _selectedParameter.PatternImageParameters.Count; i++)
            {
                if (_selectedParameter.PatternImageParameters[i].Color == color)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
