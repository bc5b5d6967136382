/*
 * Runs one color-matching round per Generate call. A random geometric shape is tinted with one
 * color, and three squared buttons show a stain sprite in the three colors of the current pack.
 * The index of the button whose color matches the shape is returned as the answer. OnVariationInit
 * must run first, because it creates the display that supplies the stain sprite and later receives
 * the shape. The shape sprite loads asynchronously, so the display is only updated in
 * OnSpriteLoaded, after Generate has returned. Recently used shape ids are held in a queue so a
 * shape does not come back within four picks.
 */
using System.Collections.Generic;
using UnityEngine;
using Contents.Motors.Shared;
using Contents.Motors.Commons;

namespace Contents.Motors.MSU
{
    public class B22VariationBlock : MSUVariationBlock
    {
        private enum ColorType
        {
            Pink,
            Purple,
            DarkBlue,
            Blue,
            LightBlue,
            DarkGreen,
            LightGreen,
            Yellow,
            Orange,
            Red,
            Grey,
            GreyGreen
        };

        /// <summary>
        /// Fixed RGB tint for each ColorType. The shape tint and the button stains are both looked
        /// up here, so a button matches the shape exactly when the two share a ColorType.
        /// </summary>
        readonly Dictionary<ColorType, Color> COLORS = new Dictionary<ColorType, Color>
        {
            [ColorType.Pink] = new Color(0.867f, 0.541f, 0.71f),
            [ColorType.Purple] = new Color(0.694f, 0.459f, 0.788f),
            [ColorType.DarkBlue] = new Color(0.275f, 0.275f, 0.518f),
            [ColorType.Blue] = new Color(0.439f, 0.439f, 0.929f),
            [ColorType.LightBlue] = new Color(0.604f, 0.784f, 0.886f),
            [ColorType.DarkGreen] = new Color(0.349f, 0.71f, 0.545f),
            [ColorType.LightGreen] = new Color(0.635f, 0.8f, 0.369f),
            [ColorType.Yellow] = new Color(1.0f, 0.886f, 0.4f),
            [ColorType.Orange] = new Color(0.918f, 0.682f, 0.506f),
            [ColorType.Red] = new Color(0.867f, 0.478f, 0.478f),
            [ColorType.Grey] = new Color(0.627f, 0.565f, 0.624f),
            [ColorType.GreyGreen] = new Color(0.686f, 0.737f, 0.686f)
        };

        /// <summary>
        /// Twelve packs of three colors, with entry i coloring button i. The three entries in each
        /// pack differ, so only one button can match the shape's color.
        /// </summary>
        readonly List<List<ColorType>> COLOR_PACKS = new List<List<ColorType>>()
        {
            { new List<ColorType> {ColorType.Pink, ColorType.DarkBlue, ColorType.LightGreen} },
            { new List<ColorType> {ColorType.Grey, ColorType.Yellow, ColorType.DarkGreen} },
            { new List<ColorType> { ColorType.Purple, ColorType.Orange, ColorType.GreyGreen} },
            { new List<ColorType> { ColorType.Grey, ColorType.Red, ColorType.LightBlue} },
            { new List<ColorType> { ColorType.LightGreen, ColorType.Yellow, ColorType.Red} },
            { new List<ColorType> { ColorType.Pink, ColorType.DarkGreen, ColorType.Grey} },
            { new List<ColorType> { ColorType.Blue, ColorType.Orange, ColorType.GreyGreen} },
            { new List<ColorType> { ColorType.Purple, ColorType.DarkBlue, ColorType.LightBlue} },
            { new List<ColorType> { ColorType.LightBlue, ColorType.LightGreen, ColorType.Yellow} },
            { new List<ColorType> { ColorType.DarkGreen, ColorType.Red, ColorType.GreyGreen} },
            { new List<ColorType> { ColorType.Grey, ColorType.Orange, ColorType.Pink} },
            { new List<ColorType> { ColorType.Purple, ColorType.DarkBlue, ColorType.Blue} }
        };

        /// <summary>
        /// An id stays excluded from selection while it is among the last four ids picked.
        /// </summary>
        private const int ROUNDS_WITHOUT_REPEAT = 4;
        private const int NUMBER_BUTTONS = 3;
        private const float MINIMIM_RESOLUTION = 150.0f;
        /// <summary>
        /// Sprite indices in the category list that get the shift (0, 44) instead of (0.5, 0.5).
        /// </summary>
        private readonly List<int> TRIANGULAR_SPRITES = new List<int> { 2, 23};

        private Sprite _shapeSprite;
        private Queue<int> _lastFigures;
        private ColorType _color;
        private int _colorPack;
        private int _correctResponse;
        private B22Display _display;
        private Vector2 _shiftPosition;
        private ButtonsConfiguration _buttonsConfiguration = new ButtonsConfiguration(MSUButtonHandler.ButtonType.Squared, NUMBER_BUTTONS);
        private InterfaceConfiguration _interfaceConfiguration = new InterfaceConfiguration(false);
        private StepsConfiguration _stepsConfiguration = new StepsConfiguration(0, 0);
        private StatementText _statementText = new StatementText("S5344");

        protected override void OnVariationInit()
        {
            _lastFigures = new Queue<int>();
            // Random starting pack. SelectColors increments it before use, so a start of 11 gives
            // pack 0 in the first round. After that the rounds walk the packs in order and wrap
            // around.
            _colorPack = UnityEngine.Random.Range(0, COLOR_PACKS.Count);
            _display = Object.Instantiate(Dependencies.B22Display, Dependencies.DisplayZone);
            base.OnVariationInit();
        }

        public override void ButtonsHelp(bool calledByHelper)
        {
            HelpController.HidePressedButtonAndDesiredTotal(0);
        }

        public override BackgroundConfiguration ConfigureBackground()
        {
            return new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Bubbles, new Color(0.5f, 0.5f, 0.5f), new Color(0.5f, 0.5f, 0.5f));
        }

        public override ButtonsConfiguration ConfigureButtons()
        {
            return _buttonsConfiguration;
        }

        public override InterfaceConfiguration ConfigureInterface()
        {
            return _interfaceConfiguration;
        }

        public override StepsConfiguration ConfigureSteps()
        {
            return _stepsConfiguration;
        }

        /// <summary>
        /// SelectColors must run first because it sets _colorPack and _color, which SetButtons and
        /// the sprite callback read. The returned index is fixed before the shape appears.
        /// </summary>
        public override int Generate(List<MSUButton> buttons)
        {
            SelectColors();
            SetButtons(buttons);
            LoadShapeSprite();
            return _correctResponse;
        }

        public override void Help(bool calledByHelper)
        {
        }

        public override void Reset() { }

        public override StatementText SetStatementText()
        {
            return _statementText;
        }



        private void LoadShapeSprite()
        {
          
            List<CategorizedSprite.CategorizedSprite> categorizedSprites = Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<CategorizedSprite.Categories.GeometricShape2DSpriteCategory>();
            int idSprite;
            // Redraws until the id is not in the recent queue. The shift chosen below depends on
            // where the sprite sits in this category list.
            do
            {
                idSprite = UnityEngine.Random.Range(0, categorizedSprites.Count);
            }
            while (_lastFigures.Contains(idSprite));

            if (TRIANGULAR_SPRITES.Contains(idSprite))
            {
                _shiftPosition = new Vector2(0, 44);
            }
            else 
            { 
                _shiftPosition = new Vector2(0.5f, 0.5f);
            }

            // The id is queued before the load starts, so a low-resolution rejection in
            // OnSpriteLoaded also keeps it out of the retry. When a fifth id arrives, the oldest
            // is dropped.
            _lastFigures.Enqueue(idSprite);
            
            if(_lastFigures.Count > ROUNDS_WITHOUT_REPEAT)
            {
                _lastFigures.Dequeue();
            }

            categorizedSprites[idSprite].LoadAsync(OnSpriteLoaded);
        }

        private void OnSpriteLoaded(Sprite sprite)
        {
            // A texture under 150 pixels on either side is discarded and a new shape is drawn,
            // which also re-rolls the shift. This round's colors are kept.
            if(sprite.texture.width < MINIMIM_RESOLUTION || sprite.texture.height < MINIMIM_RESOLUTION)
            {
                LoadShapeSprite();
                return;
            }

            _shapeSprite = sprite;
           
            // The rotation is a random angle between 0 and 360 degrees.
            _display.SetDisplay(_shapeSprite, COLORS[_color], UnityEngine.Random.value * 360.0f, _shiftPosition);
        }

        private void SetButtons(List<MSUButton> buttons)
        {
            // Button i takes entry i of the current pack, so at most three buttons are expected.
            for (int i = 0; i < buttons.Count; i++)
            {
                ColorType color = COLOR_PACKS[_colorPack][i];
                buttons[i].ImageComponents = new MSUButton.ImageParameters(_display.StainSprite, COLORS[color]);
            }            
        }

        private void SelectColors()
        {
            // The modulo wraps the pack index within 0..11. Integer Random.Range excludes its
            // upper bound, so the answer is 0, 1 or 2. For example, with pack 3 (Grey, Red,
            // LightBlue) and answer 1, the shape is tinted Red and button 1 shows Red.
            _colorPack++;
            _colorPack %= COLOR_PACKS.Count;
            _correctResponse = UnityEngine.Random.Range(0, NUMBER_BUTTONS);
            _color = COLOR_PACKS[_colorPack][_correctResponse];
        }
    }
}
