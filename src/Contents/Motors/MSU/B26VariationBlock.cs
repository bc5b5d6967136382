/*
 * Runs one kind of multiple-choice round: a row of images follows a repeated letter pattern, and
 * each of three buttons shows a short pattern, one of which built the row. OnVariationInit loads
 * sprite lists, picks the B26Parameters for the current Variation and creates a hidden
 * ShapePattern. Generate then draws new parameters (except on the first statement), builds the
 * row, fills the buttons and returns the index of the correct one. Reset clears the row between
 * rounds.
 */
using CategorizedSprite;
using CategorizedSprite.Categories;
using Contents.Motors.Commons.ShapePattern;
using Contents.Motors.Shared;
using MyBox;
using System.Collections.Generic;
using UnityEngine;
using Utils;

namespace Contents.Motors.MSU
{
	public class B26VariationBlock : MSUVariationBlock
	{
		#region Constants
		/// <summary>
		/// Each entry is a pair for the Bubbles background: an opaque tint given as 0–255 channels
		/// divided by 255, and a fully transparent second color.
		/// </summary>
		private readonly List<Color[]> BACKGROUND_COLORS = new List<Color[]>
		{
			new Color[] { new Color(255f / 255, 159f / 255, 210f / 255), new Color(0f, 0f, 0f, 0f) },
			new Color[] {  new Color(223f / 255, 148f / 255, 1f), new Color(0f, 0f, 0f, 0f) },
			new Color[] {  new Color(174f / 255, 225f / 255, 1f), new Color(0f, 0f, 0f, 0f) },
			new Color[] { new Color(124f / 255, 1f, 196f / 255), new Color(0f, 0f, 0f, 0f) },
			new Color[] { new Color(204f / 255, 1f, 118f / 255), new Color(0f, 0f, 0f, 0f) },
			new Color[] { new Color(1f, 227f / 255, 102f / 255), new Color(0f, 0f, 0f, 0f) },
			new Color[] { new Color(1f, 187f / 255, 144f / 255), new Color(0f, 0f, 0f, 0f) },
			new Color[] { new Color(1f, 144f / 255, 144f / 255), new Color(0f, 0f, 0f, 0f) },
			new Color[] { new Color(1f, 207f / 255, 253f / 255), new Color(0f, 0f, 0f, 0f) },
			new Color[] { new Color(197f / 255, 1f, 197f / 255), new Color(0f, 0f, 0f, 0f) }
		};

		private const string STATEMENT_ID = "S5367";
		private const int SHAPE_PATTERN_OFFSET_TOP = 210;
		private readonly float[] SCACLED_IMAGE_SIZES = new float[] { 0.7f, 0.4f };
		#endregion

		#region Settings
		private readonly InterfaceConfiguration _interfaceConfiguration = new InterfaceConfiguration(false);
		private readonly StepsConfiguration _stepsConfiguration = new StepsConfiguration(0, 0);
		private readonly StatementText _statementText = new StatementText(STATEMENT_ID, null);
		private readonly ButtonsConfiguration _buttonsConfiguration = new ButtonsConfiguration(MSUButtonHandler.ButtonType.RectangularVerticalBig, B26Parameters.NUM_BUTTONS);
		#endregion

		#region Image Lists
		/// <summary>
		/// These empty lists are placeholders; LoadImagesLists replaces every entry from the sprite
		/// library before any round reads them.
		/// </summary>
		private Dictionary<SpriteType, List<CategorizedSprite.CategorizedSprite>> _spritesContainer = new Dictionary<SpriteType, List<CategorizedSprite.CategorizedSprite>>
		{
			{ SpriteType.QuotidianObjects, new List<CategorizedSprite.CategorizedSprite>() },
			{ SpriteType.Animals, new List<CategorizedSprite.CategorizedSprite>() },
			{ SpriteType.GeometricShapes, new List<CategorizedSprite.CategorizedSprite>() },
			{ SpriteType.Fruits, new List<CategorizedSprite.CategorizedSprite>() }
		};
		#endregion

		#region Parameters
		/// <summary>
		/// Keyed by Variation; a variation missing here makes the indexer in OnVariationInit throw
		/// KeyNotFoundException. No wrong-pattern list contains its own entry's correct pattern, so
		/// exactly one button matches in GenerateButtonParameters.
		/// </summary>
		private Dictionary<int, B26Parameters> _parameters = new Dictionary<int, B26Parameters>
		{
			{
				720, new B26Parameters(6,
					new SpriteType[] { SpriteType.Animals, SpriteType.Fruits },
					new string[] { "AB", "BA" },
					new string[] { "ABB", "AAB", "ABA", "BAB" },
					new List<ShapePatternOption>[]
					{
						new List<ShapePatternOption> { ShapePatternOption.Shape }
					})
			},
			{
				721, new B26Parameters(6,
					new SpriteType[] { SpriteType.GeometricShapes },
					new string[] { "AB", "BA" },
					new string[] { "ABB", "AAB", "ABA", "BAB" },
					new List<ShapePatternOption>[]
					{
						new List<ShapePatternOption> { ShapePatternOption.Color, ShapePatternOption.Size },
						new List<ShapePatternOption> { ShapePatternOption.Shape, ShapePatternOption.Size },
						new List<ShapePatternOption> { ShapePatternOption.Shape, ShapePatternOption.Color }
					})
			},
			{
				722, new B26Parameters(6,
					new SpriteType[] { SpriteType.GeometricShapes },
					new string[] { "ABC" },
					new string[] { "ACB", "BAC", "CBA" },
					new List<ShapePatternOption>[]
					{
						new List<ShapePatternOption> { ShapePatternOption.Color, ShapePatternOption.Size },
						new List<ShapePatternOption> { ShapePatternOption.Shape, ShapePatternOption.Size },
						new List<ShapePatternOption> { ShapePatternOption.Shape, ShapePatternOption.Color }
					})
			},
			{
				723, new B26Parameters(6,
					new SpriteType[] { SpriteType.GeometricShapes },
					new string[] { "ABB" },
					new string[] { "AAB", "ABA", "ABBB", "BBBA" },
					new List<ShapePatternOption>[]
					{
						new List<ShapePatternOption> { ShapePatternOption.Color, ShapePatternOption.Size },
						new List<ShapePatternOption> { ShapePatternOption.Shape, ShapePatternOption.Size },
						new List<ShapePatternOption> { ShapePatternOption.Shape, ShapePatternOption.Color }
					})
			},
			{
				724, new B26Parameters(6,
					new SpriteType[] { SpriteType.GeometricShapes },
					new string[] { "AAB" },
					new string[] { "ABB", "BAB", "ABBB", "BBBA", "AABB" },
					new List<ShapePatternOption>[]
					{
						new List<ShapePatternOption> { ShapePatternOption.Color, ShapePatternOption.Size },
						new List<ShapePatternOption> { ShapePatternOption.Shape, ShapePatternOption.Size },
						new List<ShapePatternOption> { ShapePatternOption.Shape, ShapePatternOption.Color }
					})
			},
			{
				725, new B26Parameters(6,
					new SpriteType[] { SpriteType.GeometricShapes },
					new string[] { "AABB" },
					new string[] { "ABB", "AAB", "ABA", "BAB", "ABBB", "BBBA" },
					new List<ShapePatternOption>[]
					{
						new List<ShapePatternOption> { ShapePatternOption.Color, ShapePatternOption.Size },
						new List<ShapePatternOption> { ShapePatternOption.Shape, ShapePatternOption.Size },
						new List<ShapePatternOption> { ShapePatternOption.Shape, ShapePatternOption.Color }
					})
			}
		};
		/// <summary>
		/// Shared by every round of this block; its Generate mutates it in place.
		/// </summary>
		private B26Parameters _selectedParameter;
		#endregion

		private ShapePattern _shapePattern;


		#region Initialization
		protected override void OnVariationInit()
		{
			// Sprites must be loaded first, because Generate reads _spritesContainer for the drawn
			// sprite type.
			LoadImagesLists();
			_selectedParameter = _parameters[Variation];
			_selectedParameter.Generate();
			_shapePattern = Dependencies.ShapePatternPrefab.InstantiateAndGet < ShapePattern>(Dependencies.DisplayZone);
			// Stays hidden until a round sets it up through Init.
			_shapePattern.Hide();
			base.OnVariationInit();
		}
		#endregion

		#region Configure
		public override InterfaceConfiguration ConfigureInterface()
		{
			return _interfaceConfiguration;
		}

		public override ButtonsConfiguration ConfigureButtons()
		{
			return _buttonsConfiguration;
		}

		public override BackgroundConfiguration ConfigureBackground()
		{
			// A new random pair on each call, independent of the selected parameters.
			Color[] color = UtilFunctions.GetRandomFromCollection<Color[]>(BACKGROUND_COLORS);
			return new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Bubbles, color[0], color[1]);
		}

		public override StepsConfiguration ConfigureSteps()
		{
			return _stepsConfiguration;
		}
		#endregion

		public override int Generate(List<MSUButton> buttons)
		{
			// The first statement reuses the values drawn in OnVariationInit; later statements
			// draw a fresh pattern, wrong patterns, sprite type and options.
			if (!MotorController.IsFirstStatement)
			{
				_selectedParameter.Generate();
			}

			ShapePatternGenerator shapePatternGenerator = new ShapePatternGenerator();
			// The same generator later builds the button contents, so the row and the buttons draw
			// from one sprite list and one parameter object.
			shapePatternGenerator.Init(_spritesContainer[_selectedParameter.SelectedSpriteType], _selectedParameter);

			string pattern = GenerateShapePatternPattern();

			shapePatternGenerator.GenerateParametersFromPattern(pattern);
			List<PatternImageParameters> patternParameters = shapePatternGenerator.GenerateParametersFromPattern(pattern);

			_shapePattern.Init(patternParameters.ToArray());
			// Passes (0, 210, 0), placing the row SHAPE_PATTERN_OFFSET_TOP units up.
			_shapePattern.SetPosition(Vector3.up * SHAPE_PATTERN_OFFSET_TOP);

			return SetupButtons(buttons, shapePatternGenerator);
		}

		public override StatementText SetStatementText()
		{
			return _statementText;
		}

		public override void Help(bool calledByHelper)
		{
		}

		public override void ButtonsHelp(bool calledByHelper)
		{
		}

		public override void Reset()
		{
			// Only the row is cleared here; nothing in this method touches the button contents.
			_shapePattern.Clear();
		}


		private void LoadImagesLists()
		{
			_spritesContainer[SpriteType.QuotidianObjects] = Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<QuotidianObjectSpriteCategory>();
			_spritesContainer[SpriteType.Animals] = Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<AnimalSpriteCategory>();
			_spritesContainer[SpriteType.Fruits] = Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<FruitSpriteCategory>();
			// Geometric shapes come from a filtered list rather than a single category lookup.
			_spritesContainer[SpriteType.GeometricShapes] = GetGeometricShapes();
		}

		/// <summary>
		/// Keeps only 2D geometric shapes that also belong to the series category and whose
		/// ColorSpriteCategory tags are all Customizable, so the chosen shape can vary in both
		/// color and size.
		/// </summary>
		private List<CategorizedSprite.CategorizedSprite> GetGeometricShapes()
		{
			List<CategorizedSprite.CategorizedSprite> result = Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<GeometricShape2DSpriteCategory>();
			var colorCustomizable = Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<ColorSpriteCategory>();
			var sizeCustomizable = Dependencies.MotorController.UI.SpriteLibrary.GetSpritesByCategory<SeriesSpriteCategory>();

			// This must run before the loop, so the Contains test checks against
			// customizable-color sprites only.
			GetCustomizableColors(colorCustomizable);

			int i = 0;
			// The index advances only when nothing is removed, since RemoveAt shifts the next
			// element into slot i.
			while (i < result.Count)
			{
				if (!colorCustomizable.Contains(result[i]) || !sizeCustomizable.Contains(result[i]))
				{
					result.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}

			return result;
		}

		private void GetCustomizableColors(List<CategorizedSprite.CategorizedSprite> colorCustomizable)
		{
			for (int i = 0; i < colorCustomizable.Count; i++)
			{
				for (int j = 0; j < colorCustomizable[i].Categories.Count; j++)
				{
					// A sprite is dropped as soon as one of its ColorSpriteCategory entries is not
					// Customizable; i-- together with break makes the outer loop re-examine the
					// element that moved into slot i.
					if (colorCustomizable[i].Categories[j] is ColorSpriteCategory && (colorCustomizable[i].Categories[j] as ColorSpriteCategory).ColorType != ColorSpriteCategory.ColorTag.Customizable)
					{
						colorCustomizable.RemoveAt(i);
						i--;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Repeats SelectedPattern cyclically up to NumStatementImages characters: with 6 images,
		/// "AB" gives "ABABAB", "ABB" gives "ABBABB" and "AABB" gives "AABBAA".
		/// </summary>
		private string GenerateShapePatternPattern()
		{
			string pattern = string.Empty;

			for (int i = 0; i < _selectedParameter.NumStatementImages; i++)
			{
				char currentChar = _selectedParameter.SelectedPattern[i % _selectedParameter.SelectedPattern.Length];
				pattern += currentChar.ToString();
			}

			return pattern;
		}

		/// <summary>
		/// Returns the short correct pattern plus this round's two wrong ones, shuffled so the
		/// correct button's position varies between rounds.
		/// </summary>
		private List<string> GetButtonPatterns()
		{
			List<string> result = new List<string>();
			result.Add(_selectedParameter.SelectedPattern);

			foreach (var wrongPattern in _selectedParameter.WrongPatterns)
			{
				result.Add(wrongPattern);
			}

			UtilFunctions.ShuffleList<string>(result);

			return result;
		}

		private int SetupButtons(List<MSUButton> buttons, ShapePatternGenerator shapePatternGenerator)
		{
			int correctAnswer = 0;

			List<string> buttonsPatterns = GetButtonPatterns();
			List<List<PatternImageParameters>> buttonsParameters = new List<List<PatternImageParameters>>();

			correctAnswer = GenerateButtonParameters(shapePatternGenerator, buttonsPatterns, buttonsParameters);

			// buttonsParameters holds NUM_BUTTONS lists, so buttons.Count must not exceed it; each
			// button gets one PatternImage per parameter the generator produced for its pattern.
			for (int i = 0; i < buttons.Count; i++)
			{
				foreach (var parameter in buttonsParameters[i])
				{
					PatternImage patternImage = Dependencies.PatternImage.InstantiateAndGet<PatternImage>(buttons[i].InstantiationParent);
					patternImage.SetUpImage(parameter);
				}
			}

			return correctAnswer;
		}

		/// <summary>
		/// Fills buttonsParameters in shuffled order and returns the index whose string equals
		/// SelectedPattern; for example, shuffled ["ABA", "AB", "AAB"] with SelectedPattern "AB"
		/// returns 1. Buttons use the short pattern, not the repeated row string.
		/// </summary>
		private int GenerateButtonParameters(ShapePatternGenerator shapePatternGenerator, List<string> buttonsPatterns, List<List<PatternImageParameters>> buttonsParameters)
		{
			int result = 0;

			for (int i = 0; i < B26Parameters.NUM_BUTTONS; i++)
			{
				if (buttonsPatterns[i] == _selectedParameter.SelectedPattern)
				{
					result = i;
				}
				buttonsParameters.Add(shapePatternGenerator.GenerateParametersFromPattern(buttonsPatterns[i]));
			}

			return result;
		}
	}
}
