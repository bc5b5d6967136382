/*
 * Builds a four-choice statistics question. One random box gets the correct answer and the other
 * three get distinct distractors. Ids 335 and 336 use a string statement from the
 * StatisticGenerator, whose text goes to the additional statement field. Every other id, unknown
 * ones included, builds a table Group and passes it to TranslateGroup, which translates the
 * first-field value at the group's IdHighestNumber as the answer. _arrayWithValuesPicked has
 * exactly three slots, one per wrong box, filled in order.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using static Contents.Motors.Commons.StatisticTypes;
using Core.TranslationModule.Components;
using MyBox;

namespace Contents.Motors.Motor1 {
	public class E10VariationBlock : VariationBlockM1
	{
		private const string STATEMENT_ID = "S3252";
		private const int NUM_BOXES = 4;


        /////////////////////////////
        /// POLYMORPHIC METHODS   ///
        /////////////////////////////

        protected override Motor1Controller.Statement GenerateVariation(string variation)
		{
			Dependencies.MotorController.AllButtonsActivated();
			////Get an empty statement to start adding new elements to it
			Motor1Controller.Statement statement = new Motor1Controller.Statement();
			Dependencies.MotorController.SetStatementText(STATEMENT_ID);

			////The box that contains the right answer will be filled at first
			int _rightAnswer = Random.Range(0, NUM_BOXES);
			
			///The box that contains ramdon numbers will be filled at second
			int _globalIndexPosition = 0;
			// Four empty placeholders, so boxes can be filled by index and checked with Contains
			// before all are set.
			List<string> _arrayContent = new List<string> { string.Empty, string.Empty, string.Empty, string.Empty };
			// -1 can never equal a drawn index, so it marks unused slots for the three
			// distractors.
			List<int> _arrayWithValuesPicked = new List<int> { -1, -1, -1 };

			////These classes will create an instance from another class called Statistic Generator
            StatementsOnAString stringStatement;
			TableVariations _table;
			
			////Variable to get variables and information for the specific variation
			switch (variation)
			{
				case "335":
					Dependencies.MotorController.SetTextSize(24,40);//Set text a little smaller for this variation
					stringStatement = Dependencies.StatisticGenerator.GetStringStatement(0);
					Dependencies.Resources.AdditionalStatementText.text = stringStatement.StringGeneratedForStatement;
					_arrayContent[_rightAnswer] = stringStatement.CorrectResult;
					
					// Every box except the correct one gets a distractor.
					for (int i =0;i<NUM_BOXES;i++)
					{
						if (i != _rightAnswer)
						{
							int randomNumber;
							// Rerolls until the index is unused and its text, read through
							// PossibleResults as an index into ValuesToReplace with non-breaking
							// spaces turned into normal spaces, is not already in any box.
							do
							{
								randomNumber = Random.Range(0, stringStatement.PossibleResults.Length);
							} while (_arrayWithValuesPicked.Contains(randomNumber) || _arrayContent.Contains(stringStatement.ValuesToReplace[int.Parse(stringStatement.PossibleResults[randomNumber])].Replace("\u00A0", " "))); 
							
							_arrayWithValuesPicked[_globalIndexPosition] = randomNumber;
							_globalIndexPosition++;
							_arrayContent[i] = stringStatement.ValuesToReplace[int.Parse(stringStatement.PossibleResults[randomNumber])];
						}
					}
					
					break;

				case "336":
                    Dependencies.MotorController.SetTextSize(90,60);
					
					stringStatement = Dependencies.StatisticGenerator.GetStringStatement(1);
					Dependencies.Resources.AdditionalStatementText.text = stringStatement.StringGeneratedForStatement;
					_arrayContent[_rightAnswer] = stringStatement.CorrectResult;
					
					for (int i = 0; i < NUM_BOXES; i++)
					{
						if (i != _rightAnswer)
						{
							int randomNumber;
							// Same reroll, but the text comes straight from PossibleResults and
							// index NumbersToGenerate / 2 is also excluded, e.g. index 5 when
							// NumbersToGenerate is 10.
							do
							{
								randomNumber = Random.Range(0, stringStatement.PossibleResults.Length);
							} while (randomNumber == stringStatement.NumbersToGenerate / 2
									 || _arrayWithValuesPicked.Contains(randomNumber)
									 || _arrayContent.Contains(stringStatement.PossibleResults[randomNumber].Replace("\u00A0", " "))); 
							
							_arrayWithValuesPicked[_globalIndexPosition] = randomNumber;
							_globalIndexPosition++;
							_arrayContent[i] = stringStatement.PossibleResults[randomNumber];
						}
					}
					
					break;

				case "331":
					_table = TableVariations.Music;
					TranslateGroup(_rightAnswer, _arrayContent, _arrayWithValuesPicked, Dependencies.StatisticGenerator.GenerateGroup(_table));
					break;
				
				case "332":
					_table = TableVariations.Sports;
					Dependencies.MotorController.SetTextSize(30, 60);
					TranslateGroup(_rightAnswer, _arrayContent, _arrayWithValuesPicked, Dependencies.StatisticGenerator.GenerateGroup(_table));
					break;
				
				case "333":
					_table = TableVariations.Pets;
					TranslateGroup(_rightAnswer, _arrayContent, _arrayWithValuesPicked, Dependencies.StatisticGenerator.GenerateGroup(_table));
					break;
				
				case "334":
					_table = TableVariations.Packets;
					TranslateGroup(_rightAnswer, _arrayContent, _arrayWithValuesPicked, Dependencies.StatisticGenerator.GenerateGroup(_table));
					break;
				
				case "348":
					_table = TableVariations.PetsTypes;
					TranslateGroup(_rightAnswer, _arrayContent, _arrayWithValuesPicked, Dependencies.StatisticGenerator.GenerateGroup(_table));
					break;
				
				case "349":
					_table = TableVariations.BooksRead;
					TranslateGroup(_rightAnswer, _arrayContent, _arrayWithValuesPicked, Dependencies.StatisticGenerator.GenerateGroup(_table));
					break;
				
				// Any unlisted id falls back to the Music table.
				default:
					_table = TableVariations.Music;
					TranslateGroup(_rightAnswer, _arrayContent, _arrayWithValuesPicked, Dependencies.StatisticGenerator.GenerateGroup(_table));
					break;		
			}
			
			//Write on canvas the generated info
			statement._OP1Text = _arrayContent[0];
			statement._OP2Text = _arrayContent[1];
			statement._OP3Text = _arrayContent[2];
			statement._OP4Text = _arrayContent[3];

			//Mark correct answer
			switch (_rightAnswer + 1)
			{
				case 1:
					statement._OP1Correcta = true;
					statement._OP2EsDescarta = true;
					statement._OP3EsDescarta = true;
					break;
				case 2:
					statement._OP2Correcta = true;
					statement._OP1EsDescarta = true;
					statement._OP3EsDescarta = true;
					break;
				case 3:
					statement._OP3Correcta = true;
					statement._OP2EsDescarta = true;
					statement._OP4EsDescarta = true;
					break;
				case 4:
					statement._OP4Correcta = true;
					statement._OP2EsDescarta = true;
					statement._OP3EsDescarta = true;
					break;
			}

			return statement;
		}

		private void TranslateGroup(int correctBox, List<string> answers, List<int> idsAlreadyPicked, Group group)
		{
			//Adding correct answer to the correct box
			int _indexTranslator = 0;
			// The translation status flag is not checked; the returned text is used as is.
			string answerText = TextTranslator.GetCurrentLanguageValue(group.FirstFieldValues[group.IdHighestNumber], 0, out bool status, false);
			answers[correctBox] = answerText;
			
			for (int i = 0; i < NUM_BOXES; i++)
			{
				if (i != correctBox)
				{
					int randomNumber;
					do
					{
						// The index is drawn over SecondFieldValues but used into
						// FirstFieldValues, so both arrays need at least that length;
						// IdHighestNumber and already used indexes are rejected.
						randomNumber = Random.Range(0, group.SecondFieldValues.Length);
					} while (randomNumber == group.IdHighestNumber || idsAlreadyPicked.Contains(randomNumber)); 
							
					// Wrong boxes fill the three picked-id slots in order 0, 1, 2.
					idsAlreadyPicked[_indexTranslator] = randomNumber;
					_indexTranslator++;
					answerText = TextTranslator.GetCurrentLanguageValue(group.FirstFieldValues[randomNumber], 0, out status, false);
					answers[i] = answerText;
				}	
			}
		}
	}
}
