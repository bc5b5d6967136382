/*
 * Holds one level's candidate data and, on each Generate call, randomly draws a correct pattern,
 * NUM_BUTTONS - 1 distinct wrong patterns, a sprite type and a set of pattern options. The arrays
 * passed to the constructor are kept as given; only the Selected properties and WrongPatterns
 * change between rounds.
 */
using Contents.Motors.Commons.ShapePattern;
using MyBox;
using System.Collections.Generic;
using System.Linq;
using Utils;

namespace Contents.Motors.MSU
{
	public class B26Parameters
	{
		/// <summary>
		/// One correct answer plus NUM_BUTTONS - 1 wrong ones; the variation block also sizes its
		/// buttons and loops from this value.
		/// </summary>
		public const int NUM_BUTTONS = 3;

		public int NumStatementImages { get; }
		public string SelectedPattern { get; private set; }
		public List<string> WrongPatterns { get; }
		public List<ShapePatternOption> SelectedPatternOptions { get; private set; }
		public SpriteType SelectedSpriteType { get; private set; }

		private string[] _patterns;
		private string[] _wrongPatterns;
		private SpriteType[] _spriteTypes;
		private List<ShapePatternOption>[] _patternOptions;


		public B26Parameters(int numStatementImages, SpriteType[] spriteTypes, string[] patterns, string[] wrongPatterns, List<ShapePatternOption>[] patternOptions)
		{
			NumStatementImages = numStatementImages;
			_spriteTypes = spriteTypes;
			_patterns = patterns;
			_wrongPatterns = wrongPatterns;
			_patternOptions = patternOptions;
			WrongPatterns = new List<string>();
		}

		public void Generate()
		{
			// Clearing first keeps WrongPatterns at two entries per round and makes the duplicate
			// check see only this round's picks.
			Clear();
			SelectPattern();
			SelectWrongPatterns();
			SelectSpriteType();
			SelectPatternOptions();
		}

		private void Clear()
		{
			WrongPatterns.Clear();
		}

		private void SelectPattern()
		{
			SelectedPattern = UtilFunctions.GetRandomFromCollection<string>(_patterns);
		}

		private void SelectSpriteType()
		{
			SelectedSpriteType = UtilFunctions.GetRandomFromCollection<SpriteType>(_spriteTypes);
		}

		private void SelectWrongPatterns()
		{
			for (int i = 0; i < NUM_BUTTONS - 1; i++)
			{
				string wrongPattern = UtilFunctions.GetRandomFromCollection<string>(_wrongPatterns);

				// Redraws until an unused string comes up, so _wrongPatterns needs at least
				// NUM_BUTTONS - 1 distinct entries for this loop to end.
				while (WrongPatterns.Contains(wrongPattern))
				{
					wrongPattern = UtilFunctions.GetRandomFromCollection<string>(_wrongPatterns);
				}

				WrongPatterns.Add(wrongPattern);
			}
		}

		private void SelectPatternOptions()
		{
			// A null or empty options table yields an empty list rather than null.
			SelectedPatternOptions = _patternOptions.IsNullOrEmpty()
				? new List<ShapePatternOption>() 
				: UtilFunctions.GetRandomFromCollection<List<ShapePatternOption>>(_patternOptions);
		}
	}
}
