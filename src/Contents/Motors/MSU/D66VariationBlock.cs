/*
 * Runs a size-comparison round: every button shows the same sprite at a different scale, and the
 * statement asks for one size. OnVariationInit picks the settings for the current variation and
 * starts loading the size-category sprites; base initialisation happens only in SaveLoadedSprites,
 * after they arrive. Each Generate shuffles the variation's sizes across the buttons and picks an
 * asked-for size that differs from the previous round's. It then selects the matching statement
 * text and scales the buttons. A queue of recently shown sprites, trimmed in Reset, keeps the same
 * picture from coming back straight away.
 */
using Contents.Motors.MSU.D66;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Contents.Motors.Shared;
using CategorizedSprite;
using CategorizedSprite.Categories;
using Utils;

namespace Contents.Motors.MSU
{
	public class D66VariationBlock : MSUVariationBlock
    {
        private readonly BackgroundConfiguration _backgroundConfiguration = new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Bubbles);

        private readonly InterfaceConfiguration _interfaceConfiguration = new InterfaceConfiguration(false);

        /// <summary>
        /// Maps each size in use to a scale factor: variation 695 uses two sizes and 696 uses
        /// three.
        /// </summary>
        private readonly Dictionary<int, D66StatementInfo> _variationsStatementInfo = new Dictionary<int, D66StatementInfo> {
            {695, new D66StatementInfo(
                new Dictionary<D66StatementInfo.SpriteSize, float> {
                    {D66StatementInfo.SpriteSize.Small, 0.4f},
                    {D66StatementInfo.SpriteSize.Big, 1f},
                },
                0)
            },{696, new D66StatementInfo(
                new Dictionary<D66StatementInfo.SpriteSize, float> {
                    {D66StatementInfo.SpriteSize.Small, 0.33f},
                    {D66StatementInfo.SpriteSize.Medium, 0.66f},
                    {D66StatementInfo.SpriteSize.Big, 1f},
                },
                1)
            }
        };

        private Dictionary<D66StatementInfo.SpriteSize, StatementText> _statementTexts = new Dictionary<D66StatementInfo.SpriteSize, StatementText>
        {
            { D66StatementInfo.SpriteSize.Big, new StatementText("S5442") },
            { D66StatementInfo.SpriteSize.Small, new StatementText("S5443") },
            { D66StatementInfo.SpriteSize.Medium, new StatementText("S5444") }
        };

        private const int HELPS = 0;
        
		private D66StatementInfo _statementInfo;
	    private StatementText _currentStatementText;
        private D66StatementInfo.SpriteSize _currentSpriteSize;
        private D66StatementInfo.SpriteSize _previousSpriteSize;
        private int _correctAnswer;
        private CategorizedSpriteLibrary _spriteLibrary;

        private Queue<Sprite> _previousSprites = new Queue<Sprite>();
        private List<Sprite> _loadedSprites;

        protected override void OnVariationInit()
        {
            _spriteLibrary = Dependencies.MotorController.UI.SpriteLibrary;
            // Only 695 and 696 have entries; for any other Variation the dictionary indexer throws
            // KeyNotFoundException.
            _statementInfo = _variationsStatementInfo[Variation];
            var sizeSprites = _spriteLibrary.GetSpritesByCategory<SizeSpriteCategory>();
            // base.OnVariationInit is not called here but from SaveLoadedSprites, once loading
            // completes.
            _spriteLibrary.LoadSprites(sizeSprites,SaveLoadedSprites);
        }

        public override InterfaceConfiguration ConfigureInterface()
		{
			return _interfaceConfiguration;
		}

		public override ButtonsConfiguration ConfigureButtons()
		{
			return _statementInfo.ButtonsConfiguration;
		}

		public override BackgroundConfiguration ConfigureBackground()
		{
			return _backgroundConfiguration;
		}

		public override StepsConfiguration ConfigureSteps()
		{
			return new StepsConfiguration(_statementInfo.NumberOfSteps,HELPS);
		}

        public override int Generate(List<MSUButton> buttons)
        {
            // Has to run before the statement text lookup, because it sets _currentSpriteSize.
            List<D66StatementInfo.SpriteSize> usedSizes = GenerateAnswers(buttons.Count);

            _currentStatementText = _statementTexts[_currentSpriteSize];

            SetButtonsSprites(buttons,usedSizes);
            
            return _correctAnswer;
        }

        public override StatementText SetStatementText()
        {
            return _currentStatementText;
        }

        public override void Help(bool calledByHelper)
		{
        }

        public  override void ButtonsHelp(bool calledByHelper) => HelpController.HidePressedButton();

        /// <summary>
        /// If this runs once per round, dropping the oldest sprite when the queue is as long as the
        /// loaded list guarantees that SetButtonsSprites' retry loop finds an unused sprite.
        /// Example: with three loaded sprites, the queue holds three after three rounds, this
        /// leaves two, and the next round has to pick the remaining one.
        /// </summary>
        public override void Reset()
        {
            if(_previousSprites.Count >= _loadedSprites.Count)
            {
                _previousSprites.Dequeue();
            }            
        }
        private void SaveLoadedSprites(List<Sprite> sprites)
        {
            _loadedSprites = sprites;
            base.OnVariationInit();
        }

        /// <summary>
        /// usedSizes[i] is the size for button i, so UsedSizes needs at least as many entries as
        /// there are buttons. The loop only ends if one of the first numberOfButtons sizes differs
        /// from the previous round's.
        /// </summary>
        private List<D66StatementInfo.SpriteSize> GenerateAnswers(int numberOfButtons)
        {
            List<D66StatementInfo.SpriteSize> usedSizes = _statementInfo.UsedSizes.ShuffleList();

            do
            {
                _correctAnswer = UnityEngine.Random.Range(0,numberOfButtons);
                _currentSpriteSize = usedSizes[_correctAnswer];
            }while(_currentSpriteSize == _previousSpriteSize);

            _previousSpriteSize = _currentSpriteSize;

            return usedSizes;
        }

        private void SetButtonsSprites(List<MSUButton> buttons, List<D66StatementInfo.SpriteSize> spriteSizes)
        {
            // Retries until it finds a sprite missing from the recent queue, so the queue has to
            // hold fewer sprites than were loaded.
            var chosenSprite = _loadedSprites[UnityEngine.Random.Range(0, _loadedSprites.Count)];
            while(_previousSprites.Contains(chosenSprite))
            {
                chosenSprite = _loadedSprites[UnityEngine.Random.Range(0, _loadedSprites.Count)];
            }

            _previousSprites.Enqueue(chosenSprite);

            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].ImageComponents = new MSUButton.ImageParameters(chosenSprite);
                float multiplier = _statementInfo.SpritesSizeMultipliers[spriteSizes[i]];
                buttons[i].Image.preserveAspect = true;

				var rt = buttons[i].Image.rectTransform;
				var size = rt.rect.size;
                // With both anchors at the centre, sizeDelta equals the rect size, so scaling it
                // resizes the image around its centre: 200x200 with multiplier 0.4 becomes 80x80.
                rt.anchorMin = rt.anchorMax = Vector2.one * 0.5f;
				rt.sizeDelta = size * multiplier;
			}
        }
    }
}
