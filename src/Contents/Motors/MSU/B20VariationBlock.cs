/*
 * Sets up an odd-one-out round on full-screen buttons: one button holds something different from
 * all the others, and Generate returns that button's index. Variation 667 loads two category
 * sprites asynchronously; once both arrive, one goes to the chosen button and the other to every
 * other button. Variations 668 and 669 build a procedural sprite and fill the other buttons with
 * one variant that differs in palette or shape. Variation 671 does the same with tetris shapes
 * taken from a single other prefab. In those cases the list is shuffled and the correct index is
 * found by locating the original object. OnVariationInit must run before Generate.
 */
using Contents.Motors.Commons;
using Contents.Motors.Commons.RandomSpriteGenerator;
using Contents.Motors.Commons.RandomTetrisShape;
using Contents.Motors.Shared;
using CategorizedSprite;
using CategorizedSprite.Categories;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

namespace Contents.Motors.MSU
{
	/// <summary>
	/// MRN block #5435 SIMPLE OBJECT MATCH
	/// 	667
	/// 	668, 669
	/// 	671
	/// </summary>
	public class B20VariationBlock : MSUVariationBlock
	{
		#region Variation Parameters

		/// <summary>
		/// In 671 one color is drawn per round and shared by every shape.
		/// </summary>
		private readonly Color[] TETRIS_SHAPE_COLORS = {
			new Color(0.01f, 0.94f, 0.01f),    
			new Color(0.21f, 0.66f, 0.88f),
			new Color(0.78f, 0.36f, 1),
			new Color(0.94f, 0, 0)
		};
		
		private readonly InterfaceConfiguration _interfaceConfiguration =
			new InterfaceConfiguration(false);

		private readonly BackgroundConfiguration _backgroundConfiguration = 
			new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Bubbles);
		
		private readonly StatementText _statementText =
			new StatementText("S5435", null);

		private MRNParameters _currentParameter;
		
		/// <summary>
		/// Count of sprites loaded in 667: index 0 goes to the correct button, index 1 to all the
		/// others.
		/// </summary>
		private const int NUM_SPRITES = 2;
		/// <summary>
		/// Set by Generate; read later by the load callback and during GenerateNewSprites.
		/// </summary>
		private List<MSUButton> _buttons;
		
		#endregion
		
		#region Image Loading

		/// <summary>
		/// Max marks the count of the four categories and is never drawn itself.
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
		/// Each entry is replaced in LoadImagesLists.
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
		/// Loaded sprites in completion order; cleared at the start of each Generate.
		/// </summary>
		private List<Sprite> _sprites;

		/// <summary>
		/// Button index of the odd one; Generate returns it and the load callback reads it.
		/// </summary>
		private int _correctId;

		#endregion

		#region Variation Creation

		/// <summary>
		/// Keyed by Variation; a missing key throws in OnVariationInit. 667 uses three buttons with
		/// steps (0, 0), the rest use four buttons with steps (1, 1).
		/// </summary>
		private Dictionary<int, MRNParameters> _parameters = new Dictionary<int, MRNParameters>() {
			{ 
				667, 
				new MRNParameters(new ButtonsConfiguration(MSUButtonHandler.ButtonType.FullscreenSquared, 3),
					new StepsConfiguration(0, 0))
			}, 
			{ 
				668, 
				new MRNParameters(new ButtonsConfiguration(MSUButtonHandler.ButtonType.FullscreenSquared, 4),
					new StepsConfiguration(1, 1))
			}, 
			{ 
				669, 
				new MRNParameters(new ButtonsConfiguration(MSUButtonHandler.ButtonType.FullscreenSquared, 4),
					new StepsConfiguration(1, 1))
			}, 
			{ 
				671, 
				new MRNParameters(new ButtonsConfiguration(MSUButtonHandler.ButtonType.FullscreenSquared, 4),
					new StepsConfiguration(1, 1))
			} 
		};

		#endregion

		/// <summary>
		/// Fills the category lists, picks this variation's parameters and creates _sprites, which
		/// Generate clears and relies on.
		/// </summary>
		protected override void OnVariationInit()
		{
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
			return _currentParameter.StepsConfiguration;
		}

		public override StatementText SetStatementText()
		{
			return _statementText;
		}

		/// <summary>
		/// Builds one round and returns the index of the button that differs; in 667 button images
		/// are set only after both sprite loads finish.
		/// </summary>
		public override int Generate(List<MSUButton> buttons)
		{
			_correctId = 0;
			_sprites.Clear();
			_buttons = buttons;

			switch (Variation)
			{
				case 667:
				{
					SpriteType spriteType = (SpriteType) UnityEngine.Random.Range(0, (int) SpriteType.Max);
					List<CategorizedSprite.CategorizedSprite> categorizedSprites = GetCategorizedSprites(spriteType, NUM_SPRITES);
					
					// Any button may be the odd one: 0 to 2 with three buttons.
					_correctId = Random.Range(0, _buttons.Count);
					
					foreach(CategorizedSprite.CategorizedSprite categorizedSprite in categorizedSprites)
					{
						categorizedSprite.LoadAsync(OnSpriteLoaded);
					}

					break;
				}
				case 668:
				case 669:
				{
					// Prefab index kept so every other choice is built from the same prefab.
					var random = Random.Range(0, Dependencies.RandomSprites.Length);
					var randomSprite = Dependencies.RandomSprites[random].InstantiateAndGet<RandomSprite>();
					
					var _randomSprites = new List<RandomSprite>();

					randomSprite.Init();
					randomSprite.Randomize();
					
					_randomSprites.Add(randomSprite);
					// 668 varies the palette, 669 the shape.
					GenerateNewSprites(Variation == 668 ? RandomizeType.Palette : RandomizeType.Shape,
						random,
						randomSprite,
						_randomSprites);
					
					// Shuffled so the original is not always on button 0; the loop below finds
					// where it ended up.
					_randomSprites.ShuffleList();

					for (var i = 0; i < _buttons.Count; i++)
					{
						Transform randomSpriteTransform = _randomSprites[i].transform;
						
						randomSpriteTransform.parent = _buttons[i].InstantiationParent;
						// Placed under the button at 1.5 times unit scale and centred.
						randomSpriteTransform.localScale = Vector3.one * 1.5f;
						randomSpriteTransform.localPosition = Vector3.zero;

						// Comparing against the original object picks out the correct button.
						if (_randomSprites[i] == randomSprite)
						{
							_correctId = i;
						}
					}

					break;
				}
				case 671:
				{
					var tetrisRandom = Random.Range(0, Dependencies.TetrisShapes.Length);
					var tetrisShape = Dependencies.TetrisShapes[tetrisRandom].InstantiateAndGet<RandomTetrisShape>();
					Color color = TETRIS_SHAPE_COLORS[Random.Range(0, TETRIS_SHAPE_COLORS.Length)];
					
					tetrisShape.Init(Random.Range(0, 4) * 90, color);
					
					var _tetrisShapes = new List<RandomTetrisShape>();
					_tetrisShapes.Add(tetrisShape);

					int otherShapeIndex;

					do
					{
						// Any prefab except the correct one's; every wrong shape uses this same
						// prefab.
						otherShapeIndex = Random.Range(0, Dependencies.TetrisShapes.Length);
					} while (tetrisRandom == otherShapeIndex);

					// With four buttons this adds three shapes from otherShapeIndex, each
					// initialised with a random quarter turn and the round's color.
					for (var i = 1; i < _buttons.Count; i++)
					{
						var otherShape = Dependencies.TetrisShapes[otherShapeIndex].InstantiateAndGet<RandomTetrisShape>();

						do
						{
							otherShape.Init(Random.Range(0, 4) * 90, color);
						} while (TetrisShapeExists(otherShape, _tetrisShapes));
						
						_tetrisShapes.Add(otherShape);
					}
					
					// After shuffling, the loop below locates the original by comparison.
					_tetrisShapes.ShuffleList();

					for (var i = 0; i < _buttons.Count; i++)
					{
						Transform randomSpriteTransform = _tetrisShapes[i].transform;
						
						randomSpriteTransform.parent = _buttons[i].InstantiationParent;
						randomSpriteTransform.localScale = Vector3.one * 1.5f;
						randomSpriteTransform.localPosition = Vector3.zero;

						if (_tetrisShapes[i] == tetrisShape)
						{
							_correctId = i;
						}
					}

					break;
				}
			}

			return _correctId;
		}
		
		public override void Help(bool calledByHelper)
		{
		}

		public override void ButtonsHelp(bool calledByHelper)
		{
			int buttonsToHide = MotorController.EnabledButtons / 2;

			if (calledByHelper)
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
		
		private void OnSpriteLoaded(Sprite sprite)
		{
			_sprites.Add(sprite);
			CheckAllButtonSpritesLoaded();
		}
        
		/// <summary>
		/// Waits for both sprites; then the button at _correctId gets _sprites[0] and every other
		/// button gets _sprites[1]. Which sprite is at index 0 depends on which load finished
		/// first.
		/// </summary>
		private void CheckAllButtonSpritesLoaded()
		{
			if (_sprites.Count != NUM_SPRITES)
				return;
			
			for (var i = 0; i < _buttons.Count; i++)
			{
				_buttons[i].Image.sprite = i == _correctId 
					? _sprites[0] 
					: _sprites[1];
				
				_buttons[i].Image.enabled = true;
				_buttons[i].Image.preserveAspect = true;
				_buttons[i].Image.maskable = false;
			}
		}
		
		/// <summary>
		/// Makes one variant of the first sprite, re-randomizing palette or shape until it passes
		/// the check. It then adds copies built from that variant's parameters until there is one
		/// sprite per button. With four buttons: the original, the variant and two copies, so only
		/// the original differs.
		/// </summary>
		private void GenerateNewSprites(RandomizeType randomizeType, int randomSpriteId, RandomSprite randomSprite,
			List<RandomSprite> _randomSprites)
		{
			RandomSprite newRandomSprite = Dependencies.RandomSprites[randomSpriteId].InstantiateAndGet<RandomSprite>();
			newRandomSprite.Init();
			newRandomSprite.SetParameters(randomSprite);
			GenerateRandomSprites(randomizeType, newRandomSprite, _randomSprites);
			
			_randomSprites.Add(newRandomSprite);
			
			do
			{
				RandomSprite variantCopy = Dependencies.RandomSprites[randomSpriteId].InstantiateAndGet<RandomSprite>();
				variantCopy.Init();
				variantCopy.SetParameters(newRandomSprite);
				
				_randomSprites.Add(variantCopy);
			} while (_randomSprites.Count < _buttons.Count);
		}
				
		/// <summary>
		/// Re-randomizes at least once, and again while a clash is reported.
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
		/// True when any sprite already in the list rejects the new one through FitsRequirements;
		/// false for an empty list.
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
		
		/// <summary>
		/// Reports whether the list already holds an object equal to the new one under ==.
		/// </summary>
		private bool TetrisShapeExists(RandomTetrisShape newRandomTetrisShape,
			List<RandomTetrisShape> tetrisShapes)
		{
			foreach (RandomTetrisShape shape in tetrisShapes)
			{
				if (shape == newRandomTetrisShape)
				{
					return true;
				}
			}
			
			return false;
		}
		
		#region Structs

		/// <summary>
		/// Per-variation buttons and steps configurations.
		/// </summary>
		private struct MRNParameters
		{
			public ButtonsConfiguration ButtonsConfiguration
			{
				get;
			}
			
			public StepsConfiguration StepsConfiguration
			{
				get;
			}
			
			public MRNParameters(ButtonsConfiguration buttonsConfiguration, StepsConfiguration stepsConfiguration)
			{
				ButtonsConfiguration = buttonsConfiguration;
				StepsConfiguration = stepsConfiguration;
			}
		}

		#endregion
	}
}
