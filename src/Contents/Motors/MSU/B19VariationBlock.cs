/*
 * Sets up a matching round in which the player finds, among three or four buttons, the item
 * matching the one shown in a display image, and Generate returns the correct button's index.
 * Variation 713 picks sprites from one random category and loads them asynchronously; once all
 * have arrived, they fill the buttons and the correct one also goes to the display. Variations 714
 * and 715 build procedural sprites that differ from a first sprite in palette or in shape.
 * Variation 716 uses tetris shapes from different prefabs. In both of these, the correct object is
 * also handed to the display. OnVariationInit must run before Generate, since it creates the
 * display image, the category lists and the sprite list that Generate uses.
 */
using Contents.Motors.Commons;
using Contents.Motors.Commons.RandomSpriteGenerator;
using Contents.Motors.Commons.RandomTetrisShape;
using Contents.Motors.Shared;
using CategorizedSprite;
using CategorizedSprite.Categories;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utils;

namespace Contents.Motors.MSU
{
	/// <summary>
	/// MRN block #5434 SIMPLE OBJECT MATCH 3
	///     713
	///     714, 715
	///     716
	/// </summary>
	public class B19VariationBlock : MSUVariationBlock
	{
		#region Variations Parameters

		/// <summary>
		/// In variation 716 one of these colors is drawn per round and given to every shape, so
		/// color gives no clue.
		/// </summary>
		private readonly Color[] TETRIS_SHAPE_COLORS = {
			new Color(0.01f, 0.94f, 0.01f),    
			new Color(0.21f, 0.66f, 0.88f),
			new Color(0.78f, 0.36f, 1f),
			new Color(0.94f, 0f, 0f)
		};
		
		/// <summary>
		/// Width and height given to the display image through SizeDelta, here (200, 200).
		/// </summary>
		private const int DISPLAY_IMAGE_SIZE = 200;

		private readonly InterfaceConfiguration _interfaceConfiguration =
			new InterfaceConfiguration(false);

		private readonly BackgroundConfiguration _backgroundConfiguration = 
			new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Bubbles);
		
		private readonly StepsConfiguration _stepsConfiguration =
			new StepsConfiguration(1, 1);

		private readonly StatementText _statementText =
			new StatementText("S5434", null);

		private MRNParameters _currentParameter;
		/// <summary>
		/// Button list from the latest Generate call; the sprite-load callback reads it after
		/// Generate returns, and GenerateNewSprites reads it while Generate runs.
		/// </summary>
		private List<MSUButton> _buttons;

		#endregion

		#region Image Loading

		/// <summary>
		/// Max is not a category but marks the count, so Random.Range(0, (int)Max) yields one of
		/// the four real entries.
		/// </summary>
		private enum SpriteType
		{
			QuotidianObjects,
			Animals,
			Plants,
			Fruits,
			Max
		}

		/// <summary>
		/// Starts with empty lists; LoadImagesLists replaces each entry with the library's list for
		/// that category.
		/// </summary>
		private Dictionary<SpriteType, List<CategorizedSprite.CategorizedSprite>> _spritesContainer =
			new Dictionary<SpriteType, List<CategorizedSprite.CategorizedSprite>>
			{
				{SpriteType.QuotidianObjects, new List<CategorizedSprite.CategorizedSprite>()},
				{SpriteType.Animals, new List<CategorizedSprite.CategorizedSprite>()},
				{SpriteType.Plants, new List<CategorizedSprite.CategorizedSprite>()},
				{SpriteType.Fruits, new List<CategorizedSprite.CategorizedSprite>()},
			};

		/// <summary>
		/// Sprites appended by OnSpriteLoaded in the order their loads finish; cleared at the start
		/// of each Generate.
		/// </summary>
		private List<Sprite> _sprites;

		/// <summary>
		/// Index of the button holding the match; Generate returns it and
		/// CheckAllButtonSpritesLoaded later reads it to pick the display sprite.
		/// </summary>
		private int _correctId;

		#endregion

		#region Variations Creation

		/// <summary>
		/// Keyed by Variation; a variation missing here makes the lookup in OnVariationInit throw.
		/// Only the button count differs: three for 713 to 715, four for 716.
		/// </summary>
		private Dictionary<int, MRNParameters> _parameters = new Dictionary<int, MRNParameters>() {
			{ 
				713,
				new MRNParameters(new ButtonsConfiguration(MSUButtonHandler.ButtonType.Squared, 3))
			}, 
			{ 
				714,
				new MRNParameters(new ButtonsConfiguration(MSUButtonHandler.ButtonType.Squared, 3))
			}, 
			{ 
				715,
				new MRNParameters(new ButtonsConfiguration(MSUButtonHandler.ButtonType.Squared, 3))
			}, 
			{ 
				716,
				new MRNParameters(new ButtonsConfiguration(MSUButtonHandler.ButtonType.Squared, 4))
			} 
		};

		private DisplayImage _displayImage;

		#endregion

		protected override void OnVariationInit()
		{
			InstantiateImage();
			LoadImagesLists();
			
			_currentParameter = _parameters[Variation];
			_sprites = new List<Sprite>();
			
			base.OnVariationInit();
		}

		public override InterfaceConfiguration ConfigureInterface()
		{
			return _interfaceConfiguration;
		}

		public override ButtonsConfiguration ConfigureButtons()
		{
			return _currentParameter.ButtonsConfiguration;
		}

		public override BackgroundConfiguration ConfigureBackground()
		{
			return _backgroundConfiguration;
		}

		public override StepsConfiguration ConfigureSteps()
		{
			return _stepsConfiguration;
		}

		public override StatementText SetStatementText()
		{
			return _statementText;
		}

		/// <summary>
		/// Builds one round for the current variation and returns the correct button index; for 713
		/// the buttons are only filled later, when every sprite load has reported back.
		/// </summary>
		public override int Generate(List<MSUButton> buttons)
		{
			_correctId = 0;
			_sprites.Clear();
			_buttons = buttons;

			switch (Variation)
			{
				case 713:
				{
					SpriteType spriteType = (SpriteType) UnityEngine.Random.Range(0, (int) SpriteType.Max);
					// Takes three sprites from one random category; that category must hold at
					// least three entries.
					List<CategorizedSprite.CategorizedSprite> categorizedSprites = GetCategorizedSprites(spriteType, 3);
					
					// Drawn from 0 to 2, the number of sprites picked.
					_correctId = UnityEngine.Random.Range(0, categorizedSprites.Count);
					
					for (var i = 0; i < buttons.Count; i++)
					{
						// Each load finishes through OnSpriteLoaded, so button images stay unset
						// until all loads are done.
						categorizedSprites[i].LoadAsync(OnSpriteLoaded);
					}

					break;
				}
				case 714:
				case 715:
				{
					// The prefab index is kept so GenerateNewSprites builds the other choices from
					// the same prefab.
					var random = UnityEngine.Random.Range(0, Dependencies.RandomSprites.Length);
					var randomSprite = Dependencies.RandomSprites[random].InstantiateAndGet<RandomSprite>();

					// Here the display shows an instantiated object, so its plain image object is
					// switched off.
					_displayImage.SetImageObjectActive(false);

					var _randomSprites = new List<RandomSprite>();

					randomSprite.Init();
					randomSprite.Randomize();
					
					_randomSprites.Add(randomSprite);
					// 714 re-randomizes only the palette and 715 only the shape, so every wrong
					// choice keeps the rest of the first sprite's look.
					GenerateNewSprites(Variation == 714 ? RandomizeType.Palette : RandomizeType.Shape,
						random,
						randomSprite,
						_randomSprites);
					
					// Once GenerateNewSprites returns there is one sprite per button, so with
					// three buttons this gives 0, 1 or 2.
					_correctId = Random.Range(0, _randomSprites.Count);

					for (var i = 0; i < _buttons.Count; i++)
					{
						Transform randomSpriteTransform = _randomSprites[i].transform;
						
						// Each object is moved under its button and reset to unit scale and zero
						// offset, centring it in the button.
						randomSpriteTransform.parent = _buttons[i].InstantiationParent;
						randomSpriteTransform.localScale = Vector3.one;
						randomSpriteTransform.localPosition = Vector3.zero;

						if (_correctId == i)
						{
							// The correct object's game object is also handed to the display as
							// the item to match.
							_displayImage.InstantiateInside(_randomSprites[i].gameObject);
						}
					}

					break;
				}
				case 716:
				{
					var tetrisRandom = Random.Range(0, Dependencies.TetrisShapes.Length);
					var tetrisShape = Dependencies.TetrisShapes[tetrisRandom].InstantiateAndGet<RandomTetrisShape>();
					Color color = TETRIS_SHAPE_COLORS[Random.Range(0, TETRIS_SHAPE_COLORS.Length)];
					
					// A random quarter turn: 0, 90, 180 or 270 degrees.
					tetrisShape.Init(Random.Range(0, 4) * 90, color);
					
					_displayImage.SetImageObjectActive(false);
					
					var _tetrisShapes = new List<RandomTetrisShape>();
					// Prefab indices already taken by wrong shapes; together with the check
					// against tetrisRandom, every button gets a different prefab. The do-while can
					// only finish if there are at least as many prefabs as buttons.
					var forbiddenTetrisShape = new List<int>();
					_tetrisShapes.Add(tetrisShape);

					for (var i = 1; i < _buttons.Count; i++)
					{
						int otherShapeIndex;

						do
						{
							otherShapeIndex = Random.Range(0, Dependencies.TetrisShapes.Length);
						} while (otherShapeIndex == tetrisRandom || forbiddenTetrisShape.Contains(otherShapeIndex));
						
						forbiddenTetrisShape.Add(otherShapeIndex);
						
						var otherShape = Dependencies.TetrisShapes[otherShapeIndex].InstantiateAndGet<RandomTetrisShape>();
						otherShape.Init(Random.Range(0, 4) * 90, color);

						_tetrisShapes.Add(otherShape);
					}

					_correctId = Random.Range(0, _tetrisShapes.Count);

					for (var i = 0; i < _buttons.Count; i++)
					{
						Transform tetrisShapeTransform = _tetrisShapes[i].transform;
						
						tetrisShapeTransform.parent = _buttons[i].InstantiationParent;
						tetrisShapeTransform.localScale = Vector3.one;
						tetrisShapeTransform.localPosition = Vector3.zero;

						if (_correctId == i)
						{
							_displayImage.InstantiateInside(_tetrisShapes[i].gameObject);
							// After the display receives it, the button's shape is turned a
							// further 90, 180 or 270 degrees, never 0, since Random.Range(1, 4)
							// yields 1 to 3.
							_tetrisShapes[i].SetRotation(_tetrisShapes[i].ImageRotation + Random.Range(1, 4) * 90);
						}
					}

					break;
				}
			}

			return _correctId;
		}
		
		public override void Help(bool isCalledByHelper)
		{
		}

		public override void ButtonsHelp(bool isCalledByHelper)
		{
			// Integer half of the enabled buttons: 3 gives 1, 4 gives 2.
			int buttonsToHide = MotorController.EnabledButtons / 2;

			// When the helper calls, that many wrong buttons are hidden; otherwise only the
			// pressed button is hidden.
			if (isCalledByHelper)
			{
				HelpController.HideIncorrectButtons(buttonsToHide);
			}
			else
			{
				HelpController.HidePressedButton();
			}
		}

		public override void Reset()
		{
			_displayImage.Reset();
		}

		/// <summary>
		/// Loads category dictionaries of sprites to enable animations
		/// </summary>
		private void LoadImagesLists()
		{
			_spritesContainer[SpriteType.QuotidianObjects] =
				Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<QuotidianObjectSpriteCategory>();
			_spritesContainer[SpriteType.Animals] =
				Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<AnimalSpriteCategory>();
			_spritesContainer[SpriteType.Fruits] =
				Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<FruitSpriteCategory>();
			_spritesContainer[SpriteType.Plants] =
				Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<PlantSpriteCategory>();
		}
		
		/// <summary>
		/// Shuffles the cached category list in place and takes its first numImages entries, so the
		/// picks are distinct entries; the list keeps its new order for later calls.
		/// </summary>
		private List<CategorizedSprite.CategorizedSprite> GetCategorizedSprites(SpriteType spriteType, int numImages)
		{
			List<CategorizedSprite.CategorizedSprite> selectedSprites = new List<CategorizedSprite.CategorizedSprite>();
			List<CategorizedSprite.CategorizedSprite> categorizedSpritesList = _spritesContainer[spriteType];
			
			categorizedSpritesList.ShuffleList();

			for (int i = 0; i < numImages; i++)
			{
				selectedSprites.Add(categorizedSpritesList[i]);
			}
			
			return selectedSprites;
		}

		/// <summary>
		/// Callback for each LoadAsync started in Generate: appends the sprite, then checks whether
		/// the set is complete.
		/// </summary>
		private void OnSpriteLoaded(Sprite sprite)
		{
			_sprites.Add(sprite);
			CheckAllButtonSpritesLoaded();
		}
        
		private void CheckAllButtonSpritesLoaded()
		{
			// Nothing happens until one sprite per button has arrived.
			if (_sprites.Count != _buttons.Count)
				return;
			
			// Sprites go to buttons in arrival order, and the one at _correctId also becomes the
			// display sprite; images are enabled only now, keeping aspect and ignoring masks.
			for (var i = 0; i < _buttons.Count; i++)
			{
				_buttons[i].Image.sprite = _sprites[i];

				if (_correctId == i)
				{
					_displayImage.Sprite = _sprites[i];
				}
				
				_buttons[i].Image.enabled = true;
				_buttons[i].Image.preserveAspect = true;
				_buttons[i].Image.maskable = false;
			}
		}
        
		private void InstantiateImage()
		{
			_displayImage = Dependencies.DisplayImage.InstantiateAndGet<DisplayImage>(Dependencies.DisplayZone);
			_displayImage.SizeDelta = Vector2.one * DISPLAY_IMAGE_SIZE;
		}
		
		/// <summary>
		/// Clones the prefab at randomSpriteId, copies the first sprite's parameters and
		/// re-randomizes the chosen aspect until it passes the check. The do-while adds at least
		/// one sprite, then repeats until there is one per button: with three buttons, the first
		/// sprite plus two variants.
		/// </summary>
		private void GenerateNewSprites(RandomizeType randomizeType, int randomSpriteId, RandomSprite randomSprite,
			List<RandomSprite> _randomSprites)
		{
			do
			{
				RandomSprite newRandomSprite = Dependencies.RandomSprites[randomSpriteId].InstantiateAndGet<RandomSprite>();
				newRandomSprite.Init();
				newRandomSprite.SetParameters(randomSprite);
				GenerateRandomSprites(randomizeType, newRandomSprite, _randomSprites);
				
				_randomSprites.Add(newRandomSprite);
			} while (_randomSprites.Count < _buttons.Count);
		}
				
		/// <summary>
		/// Re-randomizes the chosen aspect at least once, and again while SpriteExistsInCollection
		/// reports a clash.
		/// </summary>
		private void GenerateRandomSprites(RandomizeType randomizeType, RandomSprite generatedRandomSprite,
			List<RandomSprite> _randomSprites)
		{
			do
			{
				switch (randomizeType)
				{
					case RandomizeType.All:
						generatedRandomSprite.Randomize();
						break;
					case RandomizeType.Shape:
						generatedRandomSprite.RandomizeShape();
						break;
					case RandomizeType.Palette:
						generatedRandomSprite.RandomizePalette();
						break;
				}
			} while (SpriteExistsInCollection(generatedRandomSprite, _randomSprites));
		}

		/// <summary>
		/// True as soon as any sprite already in the list reports through FitsRequirements that the
		/// new one fails its requirements; an empty list gives false.
		/// </summary>
		private bool SpriteExistsInCollection(RandomSprite generatedRandomSprite,
			List<RandomSprite> randomSprites)
		{
			foreach (RandomSprite sprite in randomSprites)
			{
				if (!sprite.FitsRequirements(generatedRandomSprite))
				{
					return true;
				}
			}
			
			return false;
		}
		
		#region Structs

		/// <summary>
		/// Per-variation settings, here only the buttons configuration.
		/// </summary>
		private struct MRNParameters
		{
			public ButtonsConfiguration ButtonsConfiguration
			{
				get;
			}
			
			public MRNParameters(ButtonsConfiguration buttonsConfiguration)
			{
				ButtonsConfiguration = buttonsConfiguration;
			}
		}

		#endregion
	}
}
