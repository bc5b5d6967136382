/*
 * Builds random statistics exercises for the UI: frequency tables filled with random counts, and
 * comma-separated lists of values whose mode or median must be found. GenerateGroup copies a
 * configured Group, fills its counts from RandomNumbersGenerator, writes translated titles and
 * values into the matching table and shows only that table. GetStringStatement copies a configured
 * StatementsOnAString and generates its values by exercise type. It then works out the correct
 * answer, can colour each distinct value with rich-text tags, and joins the values into
 * StringGeneratedForStatement. The StatisticTypes structs hold the serialized configuration and
 * the per-exercise results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TextTranslator=Core.TranslationModule.Components.TextTranslator;

namespace Contents.Motors.Commons
{
    public class StatisticGenerator : MonoBehaviour
    {
        [SerializeField] 
        private StatisticTypes.Group[] _groups;      
        [SerializeField] 
        private StatisticTypes.Table[] _tables;
        [SerializeField] private StatisticTypes.StatementsOnAString[] _statementsOnAStrings;

        /// <summary>
        /// Receives the translator's found flag from each lookup; only TranslateValuesToReplace
        /// reads it.
        /// </summary>
        private bool _found;
        
        /// <summary>
        /// Palette for SetColors, handed out in order of first appearance, so at most ten distinct
        /// values can be coloured.
        /// </summary>
        private readonly string[] USEDCOLORS = new string[] {"#1311a8","#75092d","#2a5e21","#800cab","#cc8523","#fc5b83","#51ceee","#be9ffd","#82949c","#fb4540"};
        private const string STRING_SEPARATOR = ", ";

        #region Statements on a String methods

        /// <summary>
        /// Returns the configured statement as stored, with no values generated; GetStringStatement
        /// is the method that builds a playable exercise.
        /// </summary>
        public StatisticTypes.StatementsOnAString StatementOnAString(int statement)
        {
            return _statementsOnAStrings[statement];
        }
        
        /// <summary>
        /// typeOfTable indexes _groups directly, so the enum order must match the serialized array
        /// order. Group is a struct, so the counts go into a local copy that is returned, and the
        /// serialized entry is left unchanged.
        /// </summary>
        public StatisticTypes.Group GenerateGroup(StatisticTypes.TableVariations typeOfTable)
        {
            HideAllTables();
            var _group = _groups[(int)typeOfTable];
            // Sized from FirstFieldValues so that one count is requested per row label.
            _group.SecondFieldValues = new int[_group.FirstFieldValues.Length];
            RandomNumbersCollection _randomNumbers = GenerateRandomNumbers(_group.MaxNumberTotal, _group.SecondFieldValues.Length);
            _group.SecondFieldValues = _randomNumbers.Numbers;
            _group.IdHighestNumber=_randomNumbers.HighestNumberIndex;
            
            SetTextInTable(_group, _group.SecondFieldValues);

            // Only the table whose size matches the group is shown, after HideAllTables turned
            // every table off.
            _tables[(int)_group.TableSize].TableGameObject.SetActive(true);
            return _group;

        }

        private RandomNumbersCollection GenerateRandomNumbers( int maxNumberTotal, int lenght)
        {
            return RandomNumbersGenerator.GenerateRandomNumbers(maxNumberTotal, lenght);
        }

        /// <summary>
        /// Titles 0 and 1 come from the translated FirstField and SecondField; each row then gets
        /// its translated label and its count. The loop runs over the table's value slots, so
        /// FirstFieldValues, values and TextsIdentifier need at least that many entries.
        /// </summary>
        private void SetTextInTable(StatisticTypes.Group group, int[] values)
        {
         
            _tables[(int) group.TableSize].TextsTittles[0].text =
                TextTranslator.GetCurrentLanguageValue(group.FirstField, 0, out _found);

            _tables[(int) group.TableSize].TextsTittles[1].text =
                TextTranslator.GetCurrentLanguageValue(group.SecondField,0, out _found);
            
            for (int i = 0; i < _tables[(int) group.TableSize].TextsValues.Length; i++)
            {

                _tables[(int) group.TableSize].TextsIdentifier[i].text =
                    TextTranslator.GetCurrentLanguageValue(group.FirstFieldValues[i].ToString(),0, out _found);
                
                _tables[(int) group.TableSize].TextsValues[i].text = values[i].ToString();
            }

            
        }

        private void HideAllTables()
        {
            for (int i = 0; i < _tables.Length; i++)
            {
                _tables[i].TableGameObject.SetActive(false);
            }
        }

        #endregion

        #region StatisticalStatements

        /// <summary>
        /// Works on a copy made by the copy constructor, so translating or colouring
        /// ValuesToReplace never alters the serialized configuration. Each call also starts with an
        /// empty frequency dictionary.
        /// </summary>
        public StatisticTypes.StatementsOnAString GetStringStatement(int statement)
        {

            StatisticTypes.StatementsOnAString _actualStatement = new StatisticTypes.StatementsOnAString(_statementsOnAStrings[statement]);
            #region CopyValues

            if (_actualStatement.ValuesToReplace.Length > 0)
            {
                // The untranslated values are saved before TranslateValuesToReplace overwrites
                // ValuesToReplace in place.
                _actualStatement.ValuesToReplaceNotTranslated = new string[_actualStatement.ValuesToReplace.Length];
                for (int i = 0; i < _actualStatement.ValuesToReplace.Length; i++)
                {
                    _actualStatement.ValuesToReplaceNotTranslated[i] = _actualStatement.ValuesToReplace[i];
                }

                TranslateValuesToReplace(_actualStatement.ValuesToReplace);
            }

            // A median exercise needs an odd count so that exactly one middle element exists; for
            // example, 6 becomes 7.
            if (_actualStatement.ExerciseTypeSerialized == StatisticTypes.ExerciseType.Median && _actualStatement.NumbersToGenerate % 2 ==0)
            {
                Debug.LogWarning("Numbers to generate has to be even! Has been added 1 to "+_actualStatement.NumbersToGenerate);
                _actualStatement.NumbersToGenerate++;

            }
            
            // Allocated after the count adjustment so its length matches NumbersToGenerate.
            _actualStatement.PossibleResults = new string[_actualStatement.NumbersToGenerate];

            #endregion
            
            switch (_actualStatement.ExerciseTypeSerialized)
            {
                //CALCULAR LA MODA
                case StatisticTypes.ExerciseType.Mode:

                    List<int> _optionGenerated = new List<int>();

                    int _optionToInsert = 0;
                    // May lower NumbersToGenerate to a multiple of three, which is why
                    // PossibleResults is reallocated on the next line.
                    int _amountOfDifferentNumbers = GetNumbersToGenerate(ref _actualStatement);
                    _actualStatement.PossibleResults = new string[_actualStatement.NumbersToGenerate];


                    // Draws distinct option values from MinRange up to, but not including,
                    // MaxRange; when ValuesToReplace is used, these values serve as indices into
                    // it. The range must hold at least _amountOfDifferentNumbers values for the
                    // retry loop to end.
                    for (int i = 0; i < _amountOfDifferentNumbers; i++)
                    {
                        _optionToInsert = 0;
                        do
                        {
                            _optionToInsert = UnityEngine.Random.Range(_actualStatement.MinRange, _actualStatement.MaxRange);
                        } while (_optionGenerated.Contains(_optionToInsert));

                        _optionGenerated.Add(_optionToInsert);

                    }


                    #region GenerateRandomMode

                    // Numbers is used as a remaining count for each distinct option. Each pick
                    // below chooses a random option whose count is still above zero and decrements
                    // it, so over the loop each option appears at most its starting count.
                    RandomNumbersCollection _randomNumbersOfStatement = GenerateRandomNumbers(_actualStatement.NumbersToGenerate, _amountOfDifferentNumbers);
                    int _index;
                    for (int i = 0; i <  _actualStatement.NumbersToGenerate; i++)
                    {
                        _optionToInsert = 0;
                        do
                        {
                            _optionToInsert = UnityEngine.Random.Range(0, _amountOfDifferentNumbers);
                        } while (_randomNumbersOfStatement.Numbers[_optionToInsert] == 0);

                        _index = _optionGenerated[_optionToInsert];

                        if (_actualStatement.ValuesToReplace.Length > 0)
                        {
                            // The frequency key is the translated value name when names are used,
                            // otherwise the number itself.
                            _actualStatement.AddStatementFrequency(_actualStatement.ValuesToReplace[_index]);

                           
                        }
                        else
                        {
                            _actualStatement.AddStatementFrequency(_index.ToString());

                         
                        }
                        _actualStatement.PossibleResults[i] = _optionGenerated[_optionToInsert].ToString();
                        _randomNumbersOfStatement.Numbers[_optionToInsert]--;
                    }


                    #endregion


                    // The answer is the option at the index RandomNumbersGenerator reports as
                    // HighestNumberIndex, shown as a number or as its translated name.
                    if (_actualStatement.ValuesToReplace.Length == 0)
                    {
                        _actualStatement.CorrectResult = _optionGenerated[_randomNumbersOfStatement.HighestNumberIndex].ToString();
                    }
                    else
                    {
                        _actualStatement.CorrectResult = _actualStatement.ValuesToReplace[_optionGenerated[_randomNumbersOfStatement.HighestNumberIndex]];
                    }
                    break;

                //CALCULAR LA MEDIANA
                case StatisticTypes.ExerciseType.Median:
                    
                    // Redraws the whole list until it holds at least four distinct values;
                    // MaxRange minus MinRange must be at least four for this loop to end.
                    do
                    {
                        for (int i = 0; i < _actualStatement.NumbersToGenerate; i++)
                        {
                            _actualStatement.PossibleResults[i] = UnityEngine.Random.Range(_actualStatement.MinRange, _actualStatement.MaxRange).ToString();
                        }

                    } while (!ChechDiferentValuesOnArray(_actualStatement.PossibleResults, 4));
                    

                    int[] _sortedResults = Array.ConvertAll(_actualStatement.PossibleResults, int.Parse);
                    Array.Sort(_sortedResults);
                    // With an odd count the middle index is (n-1)/2; for 7 values it is 3, the
                    // fourth smallest.
                    _actualStatement.CorrectResult = _sortedResults[(_actualStatement.NumbersToGenerate-1) /2].ToString();

                    break;
            }

            

            #region SetColorsAndCreateExercise

            
            
            // When ValuesToReplace covers the whole range, each generated number is an index into
            // it and is printed as that name; otherwise the numbers are printed as they are.
            if(_actualStatement.ValuesToReplace.Length >0 && _actualStatement.MaxRange == _actualStatement.ValuesToReplace.Length)
            {
                string[] _correctedRange = _actualStatement.ValuesToReplace;
                // SetColors wraps the entries of ValuesToReplace itself in colour tags, so the
                // names joined below carry the tags too.
                if (_actualStatement.UseColors)
                {
                    _actualStatement.CorrectResult =SetColors(_correctedRange, _actualStatement.CorrectResult);
                }
                _actualStatement.StringGeneratedForStatement +=
                    _correctedRange[int.Parse(_actualStatement.PossibleResults[0])];

                for (int i = 1; i < _actualStatement.NumbersToGenerate; i++)
                {
                    
                    _actualStatement.StringGeneratedForStatement += STRING_SEPARATOR +
                                                                    _correctedRange[
                                                                        int.Parse(_actualStatement.PossibleResults[i])];

                }
                // Spaces become non-breaking so a multi-word name is not split across lines. The
                // next replace turns the space after each comma back into an ordinary one, so line
                // breaks can still fall between values.
                _actualStatement.StringGeneratedForStatement =
                    _actualStatement.StringGeneratedForStatement.Replace(" ", "\u00A0");

                _actualStatement.StringGeneratedForStatement =
                    _actualStatement.StringGeneratedForStatement.Replace(",\u00A0", STRING_SEPARATOR);


            }
            else
            {
                if (_actualStatement.UseColors)
                {
                    // Here the PossibleResults entries are wrapped in colour tags in place, after
                    // the median step has already parsed them as numbers.
                    _actualStatement.CorrectResult = SetColors(_actualStatement.PossibleResults,
                        _actualStatement.CorrectResult);
                }
                _actualStatement.StringGeneratedForStatement += _actualStatement.PossibleResults[0];

                for (int i = 1; i < _actualStatement.NumbersToGenerate; i++)
                {
                    _actualStatement.StringGeneratedForStatement += STRING_SEPARATOR + _actualStatement.PossibleResults[i];

                }
            }

            #endregion
       
            return _actualStatement;
        }

        /// <summary>
        /// With names, each name is one distinct option. Without names, a third of
        /// NumbersToGenerate are distinct and the total is rounded down to a multiple of three; for
        /// example, 10 gives 3 distinct values and a total of 9. Passed by ref because the struct's
        /// NumbersToGenerate changes.
        /// </summary>
        private static int GetNumbersToGenerate(ref StatisticTypes.StatementsOnAString _actualStatement)
        {
            int _amountOfDifferentNumbers = 0;

            if (_actualStatement.ValuesToReplace.Length > 0)
            {
                _amountOfDifferentNumbers = _actualStatement.ValuesToReplace.Length;
            }
            else
            {
                _amountOfDifferentNumbers = _actualStatement.NumbersToGenerate / 3;
                _actualStatement.NumbersToGenerate = _amountOfDifferentNumbers * 3;
            }

            return _amountOfDifferentNumbers;
        }

        /// <summary>
        /// Replaces each entry in place with its translation and leaves unchanged any entry the
        /// translator does not find.
        /// </summary>
        private void TranslateValuesToReplace(string[] valuesToTranslate)
        {
           
            for (int i = 0; i < valuesToTranslate.Length; i++)
            { 
                var textTranslated = TextTranslator.GetCurrentLanguageValue(valuesToTranslate[i],0, out _found);
                if (_found)
                {
                    valuesToTranslate[i] = textTranslated;
                }
              
            }

           
        }

        /// <summary>
        /// Counts distinct integers and returns true as soon as the count reaches differentValues;
        /// for "3","3","5","7","9" with 4 it returns true on "9". Every entry must parse as an int.
        /// </summary>
        private bool ChechDiferentValuesOnArray(string[] arrayToCheck, int differentValues)
        {
            int _amountOfDifferentValues = 0;
            List<int> _valuesChecked = new List<int>();
            
            for (int i = 0; i < arrayToCheck.Length; i++)
            {
                if (!_valuesChecked.Contains(int.Parse(arrayToCheck[i])))
                {
                    _amountOfDifferentValues++;
                    if (differentValues <= _amountOfDifferentValues)
                    { 
                        return true;
                    }

                    _valuesChecked.Add(int.Parse(arrayToCheck[i]));
                }

            }

            return differentValues <= _amountOfDifferentValues;
        }

        /// <summary>
        /// Gives each distinct value the next palette colour and rewrites every entry of the array
        /// in place as the value wrapped in a rich-text colour tag. The correct result is compared
        /// before its entry is rewritten, so it gets the same colour as its matching entries; a
        /// result matching no entry is returned unchanged.
        /// </summary>
        private string SetColors(string[] valuesToSetColor, string correctResult)
        {
            System.Collections.IDictionary _validsColors = new Dictionary<string,string >();
            int _colorIndex = 0;

            for (int i = 0; i < valuesToSetColor.Length; i++)
            {
                if (!_validsColors.Contains(valuesToSetColor[i]))
                {
                    _validsColors.Add(valuesToSetColor[i],USEDCOLORS[_colorIndex]);
                    _colorIndex++;
                }

                if (correctResult == valuesToSetColor[i])
                {
                    correctResult = "<color=" + _validsColors[valuesToSetColor[i]] + ">" + valuesToSetColor[i] + "</color>";
                }
     
                valuesToSetColor[i] = "<color=" + _validsColors[valuesToSetColor[i]] + ">" + valuesToSetColor[i] + "</color>";
            }

            return correctResult;
        }

        #endregion
    }

    /// <summary>
    /// Holds the enums and serializable structs that configure StatisticGenerator and carry each
    /// generated exercise.
    /// </summary>
    public class StatisticTypes
    {
        #region enums
        /// <summary>
        /// Cast to an index into _tables by GenerateGroup, so its order must match that array.
        /// </summary>
        public enum TableSize
        {
            table6x2,
            table5x2
        };

        public enum StringVariation
        {
            Subjects,
            Numbers
        };

        public enum ExerciseType
        {
            Mode, 
            Median,
            Average,

        }
        /// <summary>
        /// Its order must match the _groups array, since GenerateGroup casts it to an index.
        /// </summary>
        public enum TableVariations
        {
            Music,
            Sports,
            Pets,
            Packets,
            PetsTypes,
            BooksRead
        };

        #endregion

        #region Structures
        #region Group

		/// <summary>
		/// Configured row labels and title keys for one frequency table; SecondFieldValues and
		/// IdHighestNumber are filled in at runtime and are not serialized.
		/// </summary>
		[Serializable] public struct Group
		{
			#region PrivateValues

			[SerializeField] private string _firstField;
			[SerializeField] private string[] _firstFieldValues;
			[SerializeField] private string _secondField;
			/// <summary>
			/// Passed to RandomNumbersGenerator together with the row count when counts are
			/// generated.
			/// </summary>
			[SerializeField] private int _maxNumberTotal;
			[SerializeField] private TableSize _tableSize;
			
			private int[] _secondFieldValues;
			private int _idHighestNumber;
			
			#endregion
			
			public int IdHighestNumber {
				get => _idHighestNumber;
				set => _idHighestNumber = value; }
			public string FirstField { get => _firstField; }
			public string[] FirstFieldValues { get => _firstFieldValues; }
			public string SecondField { get => _secondField; }
			public int[] SecondFieldValues { get => _secondFieldValues; set => _secondFieldValues = value; }
			public int MaxNumberTotal { get => _maxNumberTotal; }
			public TableSize TableSize { get => _tableSize; }



		}

		#endregion

        #region Table

        /// <summary>
        /// References to one table's UI objects: its root, title texts, row label texts and row
        /// value texts, matched by index.
        /// </summary>
        [Serializable] public struct Table
        {
            [SerializeField] private GameObject _table;
            [SerializeField] private TMPro.TextMeshProUGUI[] _textsTittles;
            [SerializeField] private TMPro.TextMeshProUGUI[] _textsIdentifier;
            [SerializeField] private TMPro.TextMeshProUGUI[] _textsValue;

          
            public GameObject TableGameObject { get => _table; }
            public TMPro.TextMeshProUGUI[] TextsTittles { get => _textsTittles; }
            public TMPro.TextMeshProUGUI[] TextsIdentifier { get => _textsIdentifier; }
            public TMPro.TextMeshProUGUI[] TextsValues { get => _textsValue; }

        }

        #endregion

        #region StatisticalExercise 
        ///Serializable class for creating string exercices with values generated by random
        [Serializable] public struct StatementsOnAString
        {
            #region Private Fields
            [SerializeField] private int _numbersToGenerate;
            [SerializeField] private int _minRange;
            /// <summary>
            /// Exclusive upper bound for the integer Random.Range calls, and compared to the
            /// ValuesToReplace length to decide whether the generated numbers are indices.
            /// </summary>
            [SerializeField] private int _maxRange;
            [SerializeField] private ExerciseType _exerciseTypeSerialized;
            [SerializeField] private bool _useColors;
            [SerializeField] private string[] _valuesToReplace;


            private Dictionary<string, int> _statementFrequency;
            #endregion

            #region Constructor
            /// <summary>
            /// ValuesToReplace is copied element by element, so later in-place translation and
            /// colouring leave the source untouched. PossibleResults is shared by reference, but
            /// GetStringStatement replaces it with a new array. A fresh frequency dictionary is
            /// created, which AddStatementFrequency needs because a default struct has none.
            /// </summary>
            public StatementsOnAString(StatementsOnAString toCopyStatement)
            {
                _numbersToGenerate = toCopyStatement._numbersToGenerate;
                _minRange = toCopyStatement._minRange;
                _maxRange = toCopyStatement._maxRange;
                _exerciseTypeSerialized = toCopyStatement._exerciseTypeSerialized;
                _useColors = toCopyStatement._useColors;
                _valuesToReplace = new string[toCopyStatement._valuesToReplace.Length];
                ValuesToReplaceNotTranslated = new string[toCopyStatement._valuesToReplace.Length];

                for (int i = 0; i < _valuesToReplace.Length; i++)
                {
                    _valuesToReplace[i] = toCopyStatement._valuesToReplace[i];
                }

                CorrectResult = toCopyStatement.CorrectResult;
                PossibleResults = toCopyStatement.PossibleResults;
                StringGeneratedForStatement = toCopyStatement.StringGeneratedForStatement;

                _statementFrequency = new Dictionary<string, int>();
            }


            #endregion

            #region Properties

            public int NumbersToGenerate { get => _numbersToGenerate; set => _numbersToGenerate = value; }
            public int MinRange { get => _minRange; }
            public int MaxRange { get => _maxRange; }
            public ExerciseType ExerciseTypeSerialized { get => _exerciseTypeSerialized;}
            public bool UseColors { get => _useColors; }
            public string [] ValuesToReplace { get => _valuesToReplace; set => _valuesToReplace = value; }
            public Dictionary<string, int> StatementFrequency { get => _statementFrequency; }

            public string[] ValuesToReplaceNotTranslated { get; set; }

            public string CorrectResult { get; set; }
            public string[] PossibleResults { get; set; }
            public string StringGeneratedForStatement { get; set; }

            /// <summary>
            /// Adds one to the count for the given key, starting it at 1 the first time the key
            /// appears.
            /// </summary>
            public void AddStatementFrequency(string number)
            {
                if (_statementFrequency.ContainsKey(number))
                {
                    _statementFrequency[number]++;
                }
                else
                {
                    _statementFrequency.Add(number,1);
                }
                
            }

            #endregion
        }

        #endregion

        #endregion
           

        }


  

}
