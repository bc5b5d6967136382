/*
 * Runs one round of a pattern exercise: a row of images is shown with one image hidden, and answer
 * buttons offer candidates for the hidden slot. OnVariationInit loads the sprite pools, creates
 * the ShapePattern row and picks a parameter set. Each Generate call then builds the pattern and
 * button images from that set, hides one pattern image, and returns the index of the button whose
 * parameters equal those of the hidden image. The hidden index is kept in a field so a one-shot
 * OnButtonPressed listener can reveal it, and Reset empties the pattern between rounds. Generate
 * relies on OnVariationInit having run first, because it reads the sprite pools, the pattern
 * instance and the selected set that init prepares.
 */
using System.Collections.Generic;
using Contents.Motors.Commons.ShapePattern;
using Contents.Motors.Shared;
using CategorizedSprite.Categories;
using CategorizedSprite;
using Core.EventManager;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

namespace Contents.Motors.MSU
{
    /// <summary>
    /// Everything that changes from one variation to another comes from the _parameters table,
    /// keyed by MotorController.CurrentVariation.
    /// </summary>
    public class B25VariationBlock : MSUVariationBlock
    {
        /// <summary>
        /// Background palette. Each entry is a pair: index 0 is an opaque tint and index 1 is
        /// Color(0,0,0,0), which has zero alpha. ConfigureBackground draws one pair at random on
        /// each call, so the list must keep at least one entry and every entry needs two colors.
        /// </summary>
        private readonly List<Color[]> BACKGROUND_COLORS = new List<Color[]>
        {
            new Color[]    //ROSA FORTE
            {
                new Color(1f, 0.62f, 0.82f),
                new Color(0, 0, 0, 0)
            },
            new Color[]    //ROXO
            {
                new Color(0.87f, 0.58f, 1f),
                new Color(0, 0, 0, 0)
            },
            new Color[]    //AZUL CLARO 2
            {
                new Color(0.68f, 0.88f, 1f),
                new Color(0, 0, 0, 0)
            },
            new Color[]    //VERDE CLARO 2
            {
                new Color(0.49f, 1f, 0.77f),
                new Color(0, 0, 0, 0)
            },
            new Color[]    //VERDE LIMÂO CLARO 1
            {
                new Color(0.8f, 1f, 0.46f),
                new Color(0, 0, 0, 0)
            },
            new Color[]    //AMARELO 1
            {
                new Color(1f, 0.89f, 0.4f),
                new Color(0, 0, 0, 0)
            },
            new Color[]    //LARANJA CLARO
            {
                new Color(1f, 0.73f, 0.56f),
                new Color(0, 0, 0, 0)
            },
            new Color[]    //VERMELHO 1
            {
                new Color(1f, 0.56f, 0.56f),
                new Color(0, 0, 0, 0)
            },
            new Color[]    //ROSA CLARO
            {
                new Color(1f, 0.81f, 0.99f),
                new Color(0, 0, 0, 0)
            },
            new Color[]    //VERDE CLARO 3
            {
                new Color(0.77f, 1f, 0.77f),
                new Color(0, 0, 0, 0)
            }
        };

        /// <summary>
        /// Statement text ids. GetTargetStatementId picks CONTINUE_STATEMENT_ID when the hidden
        /// image is the pattern's last value, and COMPLETE_STATEMENT_ID otherwise.
        /// </summary>
        private const string COMPLETE_STATEMENT_ID = "S5465";
        private const string CONTINUE_STATEMENT_ID = "S5466";

        /// <summary>
        /// The same configuration instances are returned by ConfigureInterface and ConfigureSteps
        /// on every call. They are not rebuilt per statement.
        /// </summary>
        private readonly InterfaceConfiguration _interfaceConfiguration = new InterfaceConfiguration(false);
        private readonly StepsConfiguration _stepsConfiguration = new StepsConfiguration(1, 1);
        /// <summary>
        /// Sprite pools per SpriteType, seeded with empty lists so the three keys exist from
        /// construction. LoadImagesLists replaces each list during OnVariationInit, and Generate
        /// passes the whole dictionary to the selected parameter set.
        /// </summary>
        private Dictionary<SpriteType, List<CategorizedSprite.CategorizedSprite>> _spritesContainer  = new Dictionary<SpriteType, List<CategorizedSprite.CategorizedSprite>>
        {
            [SpriteType.QuotidianObjects] = new List<CategorizedSprite.CategorizedSprite>(),
            [SpriteType.Animals] = new List<CategorizedSprite.CategorizedSprite>(),
            [SpriteType.GeometricShapes] = new List<CategorizedSprite.CategorizedSprite>(),
        };
        
        /// <summary>
        /// Parameter set for the current statement. It is picked in OnVariationInit for the first
        /// statement and picked again in Generate for each later statement.
        /// </summary>
        private B25Parameters _selectedParameter;
        /// <summary>
        /// Button-side image parameters built from the button count and _selectedParameter. They
        /// are rebuilt on every Generate.
        /// </summary>
        private B25ButtonParameters _buttonParameters;

        /// <summary>
        /// Candidate parameter sets per variation id, read with MotorController.CurrentVariation. A
        /// variation with no key here makes the indexer throw KeyNotFoundException. When an entry
        /// holds several sets, such as the three under 676, one is chosen at random per statement,
        /// so consecutive rounds can mix different ShapePatternOption and ExtraOptionType
        /// combinations. hiddenType Last always hides the final image, while Random hides an inner
        /// one (see HidePatternImage). The buttonsConfiguration given here is exactly what
        /// ConfigureButtons returns for the chosen set.
        /// </summary>
        private readonly Dictionary<int, B25Parameters[]> _parameters = new Dictionary<int, B25Parameters[]>
        {
            //INDICACAO DO OBJETO QUE VAI COMPLETAR O PADRAO
            {
                672, new[]
                {
                    new B25Parameters(7, new[]
                        {
                            SpriteType.QuotidianObjects,
                            SpriteType.Animals
                        }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Shape
                        }, hiddenType: ShapePatternHiddenType.Last,
                        drawingOrders: new[] { "AB" }, buttonsConfiguration: new ButtonsConfiguration(length: 2))
                }
            },
            //IM > CO > IM > CO > [IM > CO]
            {
                673, new[]
                {
                    new B25Parameters(7, new[]
                        {
                            SpriteType.GeometricShapes,
                        }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Color
                        },
                        hiddenType: ShapePatternHiddenType.Last, 
                        extraOptions: new[]
                        {
                            ExtraOptionType.None,
                            ExtraOptionType.None
                        },
                        drawingOrders: new[] { "AB" },
                        buttonsConfiguration: new ButtonsConfiguration(length: 4))
                }
            },
            //IM > CO > IM > TA > [IM > CO]
            {
                674, new[]
                {
                    new B25Parameters(7, new[]
                        {
                            SpriteType.GeometricShapes,
                        }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Shape
                        }, hiddenType: ShapePatternHiddenType.Last, 
                        extraOptions: new[]
                        {
                            ExtraOptionType.None,
                            ExtraOptionType.None
                        },
                        drawingOrders: new[] { "AB" },
                        buttonsConfiguration: new ButtonsConfiguration(length: 4))
                }
            },
            //IM > CO > IM > TA > [IM > TA]
            {
                675, new[]
                {
                    new B25Parameters(7, new[]
                        {
                            SpriteType.GeometricShapes,
                        }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Size
                        }, hiddenType: ShapePatternHiddenType.Last, 
                        extraOptions: new[]
                        {
                            ExtraOptionType.AddColor,
                            ExtraOptionType.AddColorSize
                        },
                        drawingOrders: new[] { "AB" },
                        buttonsConfiguration: new ButtonsConfiguration(length: 4))
                }
            },
            //IM > CO > IM > CO > IM > TA > [IM > TA/CO]
            {
                676, new[]
                {
                    new B25Parameters(7, new[]
                        {
                            SpriteType.GeometricShapes,
                        }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Color,
                            ShapePatternOption.Size
                        }, hiddenType: ShapePatternHiddenType.Last, 
                        extraOptions: new[]
                        {
                            ExtraOptionType.SwitchColor,
                            ExtraOptionType.SwitchColor
                        },
                        drawingOrders: new[] { "AB" },
                        buttonsConfiguration: new ButtonsConfiguration(length: 4)),
                    // IM > TA > IM > CO > IM > TA > [IM > TA/CO]        
                    new B25Parameters(7, new[]
                        {
                            SpriteType.GeometricShapes,
                        }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Shape,
                            ShapePatternOption.Size
                        }, hiddenType: ShapePatternHiddenType.Last, 
                        extraOptions: new[]
                        {
                            ExtraOptionType.SwitchSize,
                            ExtraOptionType.SwitchSize
                        },
                        drawingOrders: new[] { "AB" },
                        buttonsConfiguration: new ButtonsConfiguration(length: 4)),
                    //IM > CO > IM > CO > IM > TA > [IM > TA/CO]        
                    new B25Parameters(7, new[]
                        {
                            SpriteType.GeometricShapes,
                        }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Shape,
                            ShapePatternOption.Color
                        }, hiddenType: ShapePatternHiddenType.Last, 
                        extraOptions: new[]
                        {
                            ExtraOptionType.SwitchColor,
                            ExtraOptionType.SwitchColor
                        },
                        drawingOrders: new[] { "AB" },
                        buttonsConfiguration: new ButtonsConfiguration(length: 4))
                }
            },
            
            //INDICAR UM IGUAL
                //COMECO AO MEIO
            {
                677, new[]
                {
                    new B25Parameters(7, new[]
                        {
                            SpriteType.QuotidianObjects,
                            SpriteType.Animals
                        }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Shape
                        }, hiddenType: ShapePatternHiddenType.Last,
                        drawingOrders: new[] { "ABC" }, buttonsConfiguration: new ButtonsConfiguration(length: 3))
                }
            },
            //IM > COR > IM > COR > [IM]
            //IM > CO > IM > TA > [IM]
            //IM > CO > IM > TA > IM > CO > [IM]
            
            {
                678, new[]
                {
                    new B25Parameters(7, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                    {
                        ShapePatternOption.Color
                    },
                        hiddenType: ShapePatternHiddenType.Random, 
                        extraOptions: new[]
                        {
                            ExtraOptionType.None
                        }, drawingOrders: new[] { "ABC" },
                        buttonsConfiguration: new ButtonsConfiguration(length: 3))
                }
            },
            
            //IM > COR > IM > COR > [IM]
            //IM > CO > IM > TA > [IM]
            //IM > CO > IM > TA > IM > CO > [IM]
            {
                679, new[]
                {
                    new B25Parameters(7, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                    {
                        ShapePatternOption.Color
                    },
                        hiddenType: ShapePatternHiddenType.Random, 
                        extraOptions: new[]
                        {
                            ExtraOptionType.None
                        }, drawingOrders: new[] { "ABC" },
                        buttonsConfiguration: new ButtonsConfiguration(length: 3)),
                    new B25Parameters(7, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Size
                        },
                        hiddenType: ShapePatternHiddenType.Random, 
                        extraOptions: new[]
                        {
                            ExtraOptionType.None
                        }, drawingOrders: new[] { "ABC" },
                        buttonsConfiguration: new ButtonsConfiguration(length: 3))
                }
            },
            
            //INDICAR UM DIFERENTE
                //COMECO AO MEIO
                //IM > COR > IM > COR > [IM >COR]
                //IM > CO > IM > TA > [IM > CO]
                //IM > CO > IM > TA > IM > CO > [IM > TA/CO]
                //IM > COR > IM > COR > IM > CO > [IM > CO/COR]
                {
                    680, new[]
                    {
                        new B25Parameters(7, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Color
                        },
                            hiddenType: ShapePatternHiddenType.Random,
                            extraOptions: new[]
                            {
                                ExtraOptionType.AddColor
                            },
                            drawingOrders: new[] { "ABC" },
                            buttonsConfiguration: new ButtonsConfiguration(length: 4)),
                        //IM > CO > IM > CO > [IM > CO + CO1/CO + CO2]
                        new B25Parameters(7, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Shape,
                            ShapePatternOption.Color
                        },
                            hiddenType: ShapePatternHiddenType.Random,
                            extraOptions: new[]
                            {
                                ExtraOptionType.AddColor
                            },
                            drawingOrders: new[] { "ABC" },
                            buttonsConfiguration: new ButtonsConfiguration(length: 4)),
                        //IM > TA > IM > TA > [IM > CO/TA]
                        new B25Parameters(7, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Shape,
                            ShapePatternOption.Size
                        },
                            hiddenType: ShapePatternHiddenType.Random,
                            extraOptions: new[]
                            {
                                ExtraOptionType.AddSize
                            },
                            drawingOrders: new[] { "ABC" },
                            buttonsConfiguration: new ButtonsConfiguration(length: 4))
                    }
                },
            
            //AO FIM
            //IM > CO > IM > CO > [IM]
            {
                681, new[]
                {
                    new B25Parameters(7, new[]
                        {
                            SpriteType.QuotidianObjects,
                            SpriteType.Animals
                        }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Shape
                        }, hiddenType: ShapePatternHiddenType.Last,
                        drawingOrders: new[] { "AAB", "ABB" }, buttonsConfiguration: new ButtonsConfiguration(length: 2))
                }
            },
            //IM > COR > IM > COR > [IM]
            {
                682, new[]
                {
                    new B25Parameters(7, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Color
                        },
                        hiddenType: ShapePatternHiddenType.Random, 
                        drawingOrders: new[] { "AAB", "ABB" },
                        buttonsConfiguration: new ButtonsConfiguration(length: 2))
                }
            },
            
            //IM > CO > IM > CO > IM > TA > [IM > TA/CO]
            {
                683, new[]
                {
                    new B25Parameters(7, new[]
                        {
                            SpriteType.GeometricShapes
                        }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Color
                        }, hiddenType: ShapePatternHiddenType.Random,
                        extraOptions: new[]{ExtraOptionType.None},
                        drawingOrders: new[] { "AAB", "ABB" }, buttonsConfiguration: new ButtonsConfiguration(length: 2)),
                    new B25Parameters(7, new[]
                        {
                            SpriteType.GeometricShapes
                        }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Size
                        }, hiddenType: ShapePatternHiddenType.Random,
                        extraOptions: new[]{ExtraOptionType.None},
                        drawingOrders: new[] { "AAB", "ABB" }, buttonsConfiguration: new ButtonsConfiguration(length: 2))
                }
            },
            //IM > CO > IM > CO > IM > CO > [IM]
            //IM > COR > IM > COR > [IM]
            //IM > TA > IM > TA > IM > TA > [IM]
            //IM > TA > IM > TA > IM > CO > [IM]
            //IM > TA > IM > TA > CO > IM > [IM]
            {
                684, new[]
                {
                    new B25Parameters(7, new[]
                    {
                        SpriteType.GeometricShapes,
                    }, new List<ShapePatternOption>
                    {
                        ShapePatternOption.Color,
                        ShapePatternOption.Size
                    }, hiddenType: ShapePatternHiddenType.Random, 
                        extraOptions: new[]
                        {
                            ExtraOptionType.SwitchColor,
                            ExtraOptionType.SwitchColor
                        },
                        drawingOrders: new[] { "AAB", "ABB" },
                        buttonsConfiguration: new ButtonsConfiguration(length: 4)),
                    // IM > TA > IM > CO > IM > TA > [IM > TA/CO]        
                    new B25Parameters(7, new[]
                    {
                        SpriteType.GeometricShapes,
                    }, new List<ShapePatternOption>
                    {
                        ShapePatternOption.Shape,
                        ShapePatternOption.Size
                    }, hiddenType: ShapePatternHiddenType.Random, 
                        extraOptions: new[]
                        {
                            ExtraOptionType.SwitchSize,
                            ExtraOptionType.SwitchSize
                        },
                        drawingOrders: new[] { "AAB", "ABB" },
                        buttonsConfiguration: new ButtonsConfiguration(length: 4)),
                    //IM > CO > IM > CO > IM > TA > [IM > TA/CO]        
                    new B25Parameters(7, new[]
                    {
                        SpriteType.GeometricShapes,
                    }, new List<ShapePatternOption>
                    {
                        ShapePatternOption.Shape,
                        ShapePatternOption.Color
                    }, hiddenType: ShapePatternHiddenType.Random,
                        extraOptions: new[]
                        {
                            ExtraOptionType.SwitchColor,
                            ExtraOptionType.SwitchColor
                        },
                        drawingOrders: new[] { "AAB", "ABB" },
                        buttonsConfiguration: new ButtonsConfiguration(length: 4))
                }
            },
            //CASO 4 
            //INDICACAO DO OBJETO QUE COMPLETA
            //IM > ANI > IM > QUO > [IM]
            {
                685, new[]
                {
                    new B25Parameters(8, new[]
                        {
                            SpriteType.QuotidianObjects,
                            SpriteType.Animals
                        }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Shape
                        }, drawingOrders: new[] { "AABB" },
                        hiddenType: ShapePatternHiddenType.Last, buttonsConfiguration: new ButtonsConfiguration(length: 2))
                }
            },
            //IM > COR > IM > COR > [IM]
            {
                686, new[]
                {
                    new B25Parameters(8, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                    {
                        ShapePatternOption.Color
                    }, drawingOrders: new[] { "AABB" },
                        hiddenType: ShapePatternHiddenType.Random, 
                        buttonsConfiguration: new ButtonsConfiguration(length: 2))
                }
            },
            
            //INDICAR UM IGUAL
                //IM > COR > IM > COR > IM > CO > [IM]
                //IM > TA > IM > TA > IM > CO > [IM]
                //IM > TA > IM > TA > IM > TA > [IM]
                //COMECO E FIM
                {
                    687, new[]
                    {
                        new B25Parameters(8, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Color
                        }, drawingOrders: new[] { "AABB" },
                            hiddenType: ShapePatternHiddenType.Random, 
                            buttonsConfiguration: new ButtonsConfiguration(length: 2)),
                        new B25Parameters(8, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Size
                        }, drawingOrders: new[] { "AABB" },
                            hiddenType: ShapePatternHiddenType.Random, 
                            buttonsConfiguration: new ButtonsConfiguration(length: 2))
                    }
                },
                //AO FIM
                //IM > COR > IM > COR > [IM]
                {
                    688, new[]
                    {
                        new B25Parameters(8, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                            {
                                ShapePatternOption.Color
                            }, drawingOrders: new[] { "AABB" },
                            hiddenType: ShapePatternHiddenType.Random, 
                            buttonsConfiguration: new ButtonsConfiguration(length: 2)),
                        new B25Parameters(8, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Shape,
                            ShapePatternOption.Color
                        }, drawingOrders: new[] { "AABB" },
                            hiddenType: ShapePatternHiddenType.Random, 
                            buttonsConfiguration: new ButtonsConfiguration(length: 2))
                    }
                },
            //IM > COR > IM > TA > [IM]
            {
                689, new[]
                {
                    new B25Parameters(8, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Color,
                            ShapePatternOption.Size
                        }, drawingOrders: new[] { "AABB" },
                        hiddenType: ShapePatternHiddenType.Random, 
                        extraOptions: new[]
                        {
                            ExtraOptionType.SwitchColor,
                            ExtraOptionType.SwitchColor
                        }, buttonsConfiguration: new ButtonsConfiguration(length: 4)),
                    new B25Parameters(8, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Shape,
                            ShapePatternOption.Size
                        },drawingOrders: new[] { "AABB" },
                        hiddenType: ShapePatternHiddenType.Random, 
                        extraOptions: new[]
                        {
                            ExtraOptionType.SwitchSize,
                            ExtraOptionType.SwitchSize
                        }, buttonsConfiguration: new ButtonsConfiguration(length: 4)),
                    new B25Parameters(8, new[] { SpriteType.GeometricShapes }, new List<ShapePatternOption>
                        {
                            ShapePatternOption.Shape,
                            ShapePatternOption.Color
                        },drawingOrders: new[] { "AABB" },
                        hiddenType: ShapePatternHiddenType.Random, 
                        extraOptions: new[]
                        {
                            ExtraOptionType.SwitchColor,
                            ExtraOptionType.SwitchColor
                        }, buttonsConfiguration: new ButtonsConfiguration(length: 4))
                }
            }
        };
        
        /// <summary>
        /// Created once in OnVariationInit and reused for every statement. Generate re-initializes
        /// it, and Reset clears and hides it.
        /// </summary>
        private Contents.Motors.Commons.ShapePattern.ShapePattern _shapePattern;
        /// <summary>
        /// Parameters of the hidden pattern image, kept so CorrectVariationID can find the button
        /// carrying the same parameters.
        /// </summary>
        private PatternImageParameters _targetParameterImage;
        /// <summary>
        /// Set by each Generate through GetTargetStatementId. SetStatementText therefore always
        /// reflects the most recently generated statement.
        /// </summary>
        private string _targetStatementId;
        
        /// <summary>
        /// Index of the hidden image within the pattern row. ShowHiddenImage reads it when a button
        /// is pressed.
        /// </summary>
        private int _idHiddenImage;
        

        #region External Methods

        protected override void OnVariationInit()
        {
            // The sprite pools must be filled before any parameter set generates images from them.
            LoadImagesLists();
            // The pattern row is instantiated under the display zone and hidden at once, so
            // nothing shows before Generate fills it.
            _shapePattern = Dependencies.ShapePatternPrefab.InstantiateAndGet<ShapePattern>(Dependencies.DisplayZone);
            _shapePattern.Hide();
            // This pick serves the first statement, because Generate keeps it while
            // IsFirstStatement is true. ConfigureButtons also reads _selectedParameter, so it has
            // to be set before the buttons configuration is requested.
            _selectedParameter = _parameters[MotorController.CurrentVariation].GetRandomFromCollection();
            // The base initialization runs last, after all the state read by this class's
            // overrides is in place.
            base.OnVariationInit();
        }

        public override InterfaceConfiguration ConfigureInterface() => _interfaceConfiguration;

        /// <summary>
        /// Follows the currently selected set, so the button count is that set's
        /// ButtonsConfiguration length: 2, 3 or 4 in the table.
        /// </summary>
        public override ButtonsConfiguration ConfigureButtons() => _selectedParameter.ButtonsConfiguration;

        public override BackgroundConfiguration ConfigureBackground()
        {
            // A new random pair is drawn on each call, so the background can change whenever it is
            // reconfigured.
            var colors = BACKGROUND_COLORS.GetRandomFromCollection();
            // The tint goes in as the first color and the zero-alpha color as the second, for the
            // Bubbles composition.
            return new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Bubbles, colors[0], colors[1]);
        }

        public override StepsConfiguration ConfigureSteps() => _stepsConfiguration;

        /// <summary>
        /// Builds one statement and returns the index in buttons of the correct answer, or -1 when
        /// no button's parameters equal the hidden image's parameters. The steps run in a fixed
        /// order because each step reads what the previous one produced.
        /// </summary>
        public override int Generate(List<MSUButton> buttons)
        {
            // The first statement keeps the set picked at init. Later statements draw again at
            // random, which can return the same set.
            if (!MotorController.IsFirstStatement)
                _selectedParameter = _parameters[MotorController.CurrentVariation].GetRandomFromCollection();
            // Added with AddListenerOnce, so a button press after this statement is generated
            // reveals the image hidden below.
            EventManager.AddListenerOnce<OnButtonPressed>(ShowHiddenImage);
            // Fills the set's PatternImageParameters from the sprite pools. Both the button
            // parameters and the pattern Init below read that result, so this call must come
            // first.
            _selectedParameter.Generate(_spritesContainer);
            // The button parameters are sized by the actual button count, so the layout's buttons
            // and the generated parameters line up index by index.
            _buttonParameters = new B25ButtonParameters(buttons.Count, _selectedParameter);
            _buttonParameters.Generate();
            // The pattern images are created from the generated parameters, in list order.
            _shapePattern.Init(_selectedParameter.PatternImageParameters.ToArray());
            // Must follow Init, because HidePatternImage indexes the PatternImages that Init
            // creates.
            _idHiddenImage = HidePatternImage();
            // The statement text depends on which index was hidden, so this step must come after
            // hiding.
            GetTargetStatementId(_idHiddenImage);
            SetParametersToButtons(buttons);
            // Must run after HidePatternImage, which sets the _targetParameterImage that this
            // search compares against.
            return CorrectVariationID();
        }

        /// <summary>
        /// Uses the statement id chosen by the latest Generate.
        /// </summary>
        public override StatementText SetStatementText() => new StatementText(_targetStatementId, null);

        public override void Help(bool calledByHelper)
        {
        }

        public override void ButtonsHelp(bool calledByHelper)
        {
        }

        /// <summary>
        /// Empties and hides the pattern row; the next Generate initializes it again.
        /// </summary>
        public override void Reset()
        {
            _shapePattern.Clear();
            _shapePattern.Hide();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Hides one pattern image according to the selected set's hidden type, stores that image's
        /// parameters in _targetParameterImage, and returns its index.
        /// </summary>
        private int HidePatternImage()
        {
            var idImageToHide = 0;
            switch (_selectedParameter.ShapePatternHiddenType)
            {
                case ShapePatternHiddenType.Random:
                    // Random.Range with int arguments excludes the upper bound. With
                    // NumStatementImages 7 the result is 1 to 5, so neither the first image (0)
                    // nor the last (6) is hidden. With NumStatementImages 8 the result is 1 to 6.
                    idImageToHide = Random.Range(1, _selectedParameter.NumStatementImages - 1);
                    break;
                // Last, and any hidden type not listed above, hides the final image: index 6 when
                // NumStatementImages is 7, and 7 when it is 8.
                case ShapePatternHiddenType.Last:
                default:
                    idImageToHide = _selectedParameter.NumStatementImages - 1;
                    break;
            }

            _shapePattern.HideImage(idImageToHide);
            // Requires PatternImages to hold more than idImageToHide entries, meaning
            // NumStatementImages must not exceed the number of images Init created.
            _targetParameterImage = _shapePattern.PatternImages[idImageToHide].PatternImageParameters;

            return idImageToHide;
        }

        private void GetTargetStatementId(int idImageToHide)
        {
            // The choice rests only on ShapePattern.IsLastPatternValue for the hidden index, not
            // on the hidden type of the set.
            _targetStatementId = _shapePattern.IsLastPatternValue(idImageToHide) 
                ? CONTINUE_STATEMENT_ID : COMPLETE_STATEMENT_ID;
        }

        /// <summary>
        /// Replaces the empty seed lists with library sprites. Quotidian objects and animals are
        /// taken directly by category, while geometric shapes go through the filtering in
        /// GetGeometricShapes.
        /// </summary>
        private void LoadImagesLists()
        {
            _spritesContainer[SpriteType.QuotidianObjects] = Dependencies.MotorController.UI.SpriteLibrary
                .GetSpritesByCategory<QuotidianObjectSpriteCategory>();
            _spritesContainer[SpriteType.Animals] = Dependencies.MotorController.UI.SpriteLibrary
                .GetSpritesByCategory<AnimalSpriteCategory>();
            _spritesContainer[SpriteType.GeometricShapes] = GetGeometricShapes();
        }

        /// <summary>
        /// Returns the 2D geometric shape sprites that also appear both in the customizable-color
        /// list and in the series list. A shape missing from either list is dropped.
        /// </summary>
        private List<CategorizedSprite.CategorizedSprite> GetGeometricShapes()
        {
            var geometricShapes = Dependencies.MotorController.UI.SpriteLibrary
                .GetSpritesByCategory<GeometricShape2DSpriteCategory>();
            var colorCustomizable = Dependencies.MotorController.UI.SpriteLibrary
                .GetSpritesByCategory<ColorSpriteCategory>();
            var series = Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<SeriesSpriteCategory>();

            // Narrows colorCustomizable in place before it is used as a filter below.
            GetCustomizableColors(colorCustomizable);

            // The index advances only when the current shape is kept. RemoveAt shifts later items
            // down, so advancing after a removal would skip one. Example: in [a, b, c], if b is
            // removed, c moves to index 1 and is checked on the next pass.
            var idGeometricShapes = 0;
            while (idGeometricShapes < geometricShapes.Count)
            {
                // A shape is kept only if both lists contain it. Contains uses the list's default
                // equality comparison.
                if (!colorCustomizable.Contains(geometricShapes[idGeometricShapes]) || 
                    !series.Contains(geometricShapes[idGeometricShapes]))
                {
                    geometricShapes.RemoveAt(idGeometricShapes);
                    continue;
                }
                        
                idGeometricShapes += 1;
            }
            
            return geometricShapes;
        }

        /// <summary>
        /// Removes from the list passed in each sprite that has a ColorSpriteCategory whose
        /// ColorType is not Customizable. Sprites with no ColorSpriteCategory, or only Customizable
        /// ones, stay. The caller's list is modified directly.
        /// </summary>
        private void GetCustomizableColors(List<CategorizedSprite.CategorizedSprite> colorCustomizable)
        {
            for (var i = 0; i < colorCustomizable.Count; i++)
            {
                var sprite = colorCustomizable[i];
                for (var j = 0; j < sprite.Categories.Count; j++)
                {
                    var category = sprite.Categories[j] as ColorSpriteCategory;
                    // Categories that are not ColorSpriteCategory, and customizable ones, are
                    // passed over. The first non-customizable color category triggers removal.
                    if (category == null || category.ColorType == ColorSpriteCategory.ColorTag.Customizable)
                        continue;
                    
                    colorCustomizable.RemoveAt(i);
                    // Stepping i back cancels the loop's i++, so the sprite shifted into slot i by
                    // RemoveAt is checked next.
                    i -= 1;
                    
                    // Leaves the category loop at once: the sprite is already removed, and
                    // checking further categories against index i would remove a different item.
                    break;
                }
            }
        }

        /// <summary>
        /// Gives button i the parameters at _buttonParameters.Parameters[i]. This relies on that
        /// list having at least buttons.Count entries, which is why it was constructed with
        /// buttons.Count.
        /// </summary>
        private void SetParametersToButtons(List<MSUButton> buttons)
        {
            for (var i = 0; i < buttons.Count; i++)
            {
                
                var button = buttons[i];
                _buttonParameters.Parameters[i].ApplyParameters(button.Image);
                // Button images shrink to 0.87 of their size only when the pattern has exactly
                // eight images. For any other count the scale is left as it was.
                if (_selectedParameter.PatternImageParameters.Count == 8)
                    button.Image.transform.localScale = Vector3.one * 0.87f;
                // The image is enabled only after its parameters are applied, so a button never
                // shows stale content.
                button.Image.enabled = true;
            }
        }
        
        
        /// <summary>
        /// Linear search for the first button parameter equal (by ==) to the hidden image's
        /// parameters. For example, with four buttons where Parameters[2] matches, it returns 2. It
        /// returns -1 when nothing matches.
        /// </summary>
        private int CorrectVariationID()
        {
            for (var i = 0; i < _buttonParameters.Parameters.Count; i++)
            {
                if (_buttonParameters.Parameters[i] == _targetParameterImage)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// The event argument is ignored. Any press reveals the image hidden by the latest
        /// Generate.
        /// </summary>
        private void ShowHiddenImage(OnButtonPressed _)
        {
            _shapePattern.ShowImage(_idHiddenImage);
        }
        
        #endregion
    }
}
