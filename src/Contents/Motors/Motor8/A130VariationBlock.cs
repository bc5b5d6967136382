/*
 * Drives a group of ordering, comparison, multiplication and division activities in which digit
 * balls are dropped into goals. The goal positions for each variation come from the panel's
 * DISTRIBUTION_INFO. SetVariation advances a statement counter, builds the matching data object,
 * sets the statement text and then lays out the panel with that data. IsValidResult reads goals
 * through the variation's GoalIndexes list and applies an arithmetic or ordering rule for that
 * variation against the data's Draggables values. Help shows hints, keeps correct balls and clears
 * or places others. It also sets _helpExecuted, which adds a condition to variation 645's
 * validation until the next SetVariation.
 */
using Contents.Tools;
using Core.UI.Others;
using System.Collections.Generic;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class A130VariationBlock : M8VariationBlock
    {
        /// <summary>
        /// Starts at -1 so that the first SetVariation yields statement 0.
        /// </summary>
        private int _statement = -1;
        /// <summary>
        /// Built by SetVariation and read by validation, statement text and help; its concrete type
        /// depends on VariationId, and the casts below rely on that pairing.
        /// </summary>
        private A130VariationData _currentStatementData;
        /// <summary>
        /// Set at the end of Help and cleared by SetVariation; only variation 645's validation
        /// reads it.
        /// </summary>
        private bool _helpExecuted = false;

        /// <summary>
        /// Points this block and the motor controller at the same panel lists, shows the panel, and
        /// takes the step composition from the controller's ActivityStructure enum.
        /// </summary>
        protected override void InitVariation()
        {
            Dependencies.MotorController.Balls = Balls = Dependencies.Resources.A130ActivityPanel.Draggables;
            Dependencies.MotorController.Goals = Goals = Dependencies.Resources.A130ActivityPanel.Goals;
            Dependencies.Resources.A130ActivityPanel.gameObject.SetActive(true);
            Dependencies.MotorController.ChangeStepComposition((int)Motor8Controller.ActivityStructure.Composition);
        }
        
        protected override bool IsValidResult()
		{
            A130Distribution distribution = Dependencies.Resources.A130ActivityPanel;
            // Maps logical positions 0, 1, 2 and so on to the actual goal indexes for this
            // variation; every read below goes through this list.
            List<int> currentIndexDistribution = Dependencies.Resources.A130ActivityPanel.DISTRIBUTION_INFO[VariationId].GoalIndexes;

            switch (VariationId)
            {
                case 639: // Ordre_1_x_2
                    {
                        // The check ignores order: each of the two goals must hold one of the
                        // first two draggable values.
                        List<int> correctNumbers = _currentStatementData.Draggables.GetRange(0, 2);
                        int numberFirstIndex = ReadGoal(currentIndexDistribution[0]);
                        int numberSecondIndex = ReadGoal(currentIndexDistribution[1]);
                        return correctNumbers.Contains(numberFirstIndex) && correctNumbers.Contains(numberSecondIndex);
                    }
                case 640: // Ordre_2_x_2
                    {
                        List<int> correctNumbers = _currentStatementData.Draggables;
                        int numberFirstIndex;
                        int numberSecondIndex;
                        int numberThirdIndex;
                        // When goal 1 is hidden the layout changes, so the three logical positions
                        // are read from GoalIndexes 2, 3 and 0 instead of 0, 1 and 2.
                        if (distribution.Goals[1].gameObject.activeSelf) // Elements no expands
                        {
                            numberFirstIndex = ReadGoal(currentIndexDistribution[0]);
                            numberSecondIndex = ReadGoal(currentIndexDistribution[1]);
                            numberThirdIndex = ReadGoal(currentIndexDistribution[2]);
                        }
                        else
                        {
                            numberFirstIndex = ReadGoal(currentIndexDistribution[2]);
                            numberSecondIndex = ReadGoal(currentIndexDistribution[3]);
                            numberThirdIndex = ReadGoal(currentIndexDistribution[0]);
                        }
                        // The expected order is the second, third and then the first draggable
                        // value. Example: draggables 3, 4, 5 require 4, 5, 3.
                        return numberFirstIndex == correctNumbers[1] && numberSecondIndex == correctNumbers[2] && numberThirdIndex == correctNumbers[0];
                    }
                case 641: // Ordre_2_x_2_coma
                    {
                        List<int> correctNumbers = _currentStatementData.Draggables.GetRange(0, 4);
                        int numberFirstIndex = ReadGoal(currentIndexDistribution[0]);
                        int numberSecondIndex = ReadGoal(currentIndexDistribution[1]);
                        int numberThirdIndex = ReadGoal(currentIndexDistribution[2]);
                        int numberFourthIndex = ReadGoal(currentIndexDistribution[3]);
                        bool isCorrectFirstFactor;
                        bool isCorrectSecondFactor;
                        // Goals 0-1 and 2-3 form two digit pairs, and each pair may sit in either
                        // slot. With _isQuestionBigger set, one pair must be the first and fourth
                        // draggable values and the other the second and third; otherwise the pairs
                        // are first with third and second with fourth. Example: draggables 1, 2,
                        // 3, 4 with the flag set accept 1,4 and 2,3 in either order.
                        if (((A130VariationData1)_currentStatementData)._isQuestionBigger)
                        {
                            isCorrectFirstFactor = numberFirstIndex == correctNumbers[0] && numberSecondIndex == correctNumbers[3] 
                                                  || numberThirdIndex == correctNumbers[0] && numberFourthIndex == correctNumbers[3];
                            isCorrectSecondFactor = numberFirstIndex == correctNumbers[1] && numberSecondIndex == correctNumbers[2]
                                                   || numberThirdIndex == correctNumbers[1] && numberFourthIndex == correctNumbers[2];
                        }
                        else
                        {
                            isCorrectFirstFactor = numberFirstIndex == correctNumbers[0] && numberSecondIndex == correctNumbers[2]
                                                  || numberThirdIndex == correctNumbers[0] && numberFourthIndex == correctNumbers[2];
                            isCorrectSecondFactor = numberFirstIndex == correctNumbers[1] && numberSecondIndex == correctNumbers[3]
                                                   || numberThirdIndex == correctNumbers[1] && numberFourthIndex == correctNumbers[3];
                            
                        }
                        return isCorrectFirstFactor && isCorrectSecondFactor;
                    }
                case 642: // Comparar_los
                    {
                        // Same order-free rule as variation 639.
                        List<int> correctNumbers = _currentStatementData.Draggables.GetRange(0, 2);
                        int numberFirstIndex = ReadGoal(currentIndexDistribution[0]);
                        int numberSecondIndex = ReadGoal(currentIndexDistribution[1]);
                        return correctNumbers.Contains(numberFirstIndex) && correctNumbers.Contains(numberSecondIndex);
                    }
                case 660: // Comparar_los_coma
                    {
                        // The first two goals are multiplied and the last two are read as a
                        // two-digit number. Example: goals 3, 4 and 1, 5 give 12 and 15; since 12
                        // > 15 is false, the answer passes only when _isQuestionBigger is false.
                        int number1 = ReadGoal(currentIndexDistribution[0]) * ReadGoal(currentIndexDistribution[1]);
                        int number2 = ReadGoal(currentIndexDistribution[2]) * 10 + ReadGoal(currentIndexDistribution[3]);
                        return ((A130VariationData6)_currentStatementData)._isQuestionBigger == number1 > number2;
                    }
                case 643: // Comparar_los_susp
                    {
                        // Each operand is one digit, or two digits when its second goal is active.
                        // Their product must exceed _numberToCompare exactly when
                        // _isQuestionBigger is set; > binds tighter than ==, so the comparison
                        // happens first.
                        int number1 = ReadGoal(currentIndexDistribution[0]);
                        if (Dependencies.Resources.A130ActivityPanel.Goals[currentIndexDistribution[1]].gameObject.activeSelf)
                        {
                            number1 = number1 * 10 + ReadGoal(currentIndexDistribution[1]);
                        }
                    
                        int number2 = ReadGoal(currentIndexDistribution[2]);
                        if (Dependencies.Resources.A130ActivityPanel.Goals[currentIndexDistribution[3]].gameObject.activeSelf)
                        {
                            number2 = number2 * 10 + ReadGoal(currentIndexDistribution[3]);
                        }
                        var csData = (A130VariationData2) _currentStatementData;
                        return csData._isQuestionBigger == number1 * number2 > csData._numberToCompare;
                    }
                case 644: // Num_Multiplicaccions_Tascó_Fàcil
                    {
                        // Any pair whose product matches the first pair passes. Example: 2 × 6 and
                        // 3 × 4 both give 12.
                        int solution = ReadGoal(currentIndexDistribution[0]) * ReadGoal(currentIndexDistribution[1]);
                        int userSolution = ReadGoal(currentIndexDistribution[2]) * ReadGoal(currentIndexDistribution[3]);
                        return solution == userSolution;
                    }
                case 645: // Num_Multiplicacions_Tascó
                    {
                        // One digit times a two-digit number must equal the product of the last
                        // two goals. Example: 3 × 12 = 36 matches 4 × 9. After help has run, the
                        // left product must also equal _resultMultiplication.
                        int solution = ReadGoal(currentIndexDistribution[0]) * (ReadGoal(currentIndexDistribution[1]) * 10 + ReadGoal(currentIndexDistribution[2]));
                        int userSolution = ReadGoal(currentIndexDistribution[3]) * ReadGoal(currentIndexDistribution[4]);
                        var isAdequateMultiplication = true;
                        if (_helpExecuted)
                        {
                            isAdequateMultiplication = solution == ((A130VariationData3) _currentStatementData)._resultMultiplication;
                        }
                        return solution == userSolution && isAdequateMultiplication;
                    }
                case 646: // Num_Divisions_Tasco_Facil
                    {
                        // Goals 0 and 1 form the dividend. The divisor is checked for zero before
                        // the division runs, and the integer quotient must equal goal 3. Example:
                        // 45 / 6 = 7.
                        int solution = ReadGoal(currentIndexDistribution[0]) * 10 + ReadGoal(currentIndexDistribution[1]);
                        return ReadGoal(currentIndexDistribution[2]) != 0 && (int)(solution / ReadGoal(currentIndexDistribution[2])) == ReadGoal(currentIndexDistribution[3]);
                    }
                case 647: // Num_Divisions_Tasco
                    {
                        // Like 646 but with an extra remainder goal. Example: 47 divided by 5
                        // needs quotient 9 in goal 3 and remainder 2 in goal 4.
                        int auxSolution = ReadGoal(currentIndexDistribution[0]) * 10 + ReadGoal(currentIndexDistribution[1]);
                        bool isDivisiorCorrect = ReadGoal(currentIndexDistribution[2]) != 0;
                        // The divisor check short-circuits these, so a 0 divisor is never used
                        // in the division.
                        bool isQuotientCorrect = isDivisiorCorrect && auxSolution / ReadGoal(currentIndexDistribution[2]) == ReadGoal(currentIndexDistribution[3]);
                        bool isRestCorrect = isDivisiorCorrect && auxSolution % ReadGoal(currentIndexDistribution[2]) == ReadGoal(currentIndexDistribution[4]);
                        return isDivisiorCorrect && isQuotientCorrect && isRestCorrect;
                    }
                case 648: // Num_Divisions_Residu
                    {
                        // Builds a two- or three-digit number, depending on _numGoals, which must
                        // leave _residu when divided by _divisor. Example: digits 1, 2, 7 with
                        // three goals give 127, and 127 % 5 = 2.
                        int number1 = ReadGoal(currentIndexDistribution[0]) * 10 + ReadGoal(currentIndexDistribution[1]);
                        var csData = (A130VariationData5)_currentStatementData;
                        if (csData._numGoals == 3)
                        {
                            number1 = number1 * 10 + ReadGoal(currentIndexDistribution[2]);
                        }
                        return number1 % csData._divisor == csData._residu;
                    }
                default:
                    // Unlisted variations always fail.
                    return false;
            }
		}
		
		protected override void SetVariation()
		{
            // Wraps by the per-variation statement count that A130VariationData.GetNumStatements
            // returns.
            _statement++;
            _statement %= A130VariationData.GetNumStatements(VariationId);
            // Reset here so that 645's extra check applies only after a help within the current
            // statement.
            _helpExecuted = false;

            // Every data constructor receives the distribution table, and all but those for 646,
            // 647 and 660 also receive the statement index.
            Dictionary<int, DistribuitonInfo> dInfo = Dependencies.Resources.A130ActivityPanel.DISTRIBUTION_INFO;
			switch (VariationId)
            {
                case 639:   // Ordre_1_x_2
                case 640:   // Ordre_2_x_2
                case 641:
                {
                    _currentStatementData = new A130VariationData1(VariationId, _statement, dInfo);
                    break;
                }
                case 642:   // Comparar_los
                case 643:
                {
                    _currentStatementData = new A130VariationData2(VariationId, _statement, dInfo);
                    break;
                }
                case 644:  // Num_Multiplicaccions_Tascó_Fàcil
                case 645:
                {
                    _currentStatementData = new A130VariationData3(VariationId, _statement, dInfo);
                    break;
                }
                case 646:
                case 647:
                {
                    _currentStatementData = new A130VariationData4(VariationId, dInfo);
                    break;
                }
                case 648:
                {
                    _currentStatementData = new A130VariationData5(VariationId, _statement, dInfo);
                    break;
                }
                case 660:
                {
                    _currentStatementData = new A130VariationData6(VariationId, dInfo);
                    break;
                }
                // An unknown id only logs, which leaves _currentStatementData as it was.
                default: 
                {
	                Debug.Log("Missing Data decalaration");
                    break;
                }
			}
			// The statement text is set before the panel is laid out with the same data.
			SetStatements(VariationId, _currentStatementData );
			Dependencies.Resources.A130ActivityPanel.SetDistribution(VariationId, _statement, _currentStatementData);
		}

        /// <summary>
        /// Callers must read only goals that hold a DraggCaseText with integer text, because the
        /// filling is cast and parsed directly with no fallback for an empty goal.
        /// </summary>
        private int ReadGoal(int index)
        {
	        return int.Parse(((DraggCaseText)Dependencies.Resources.A130ActivityPanel.Goals[index].ObjectFilling).Text.text);
        }

        /// <summary>
        /// Picks a translation key per variation. Variations 642 and 643 pass _numberToCompare and
        /// 648 passes _residu, each converted by TextTranslator.ValueToId.
        /// </summary>
        private void SetStatements(int variation, A130VariationData data)
		{
            switch (variation)
            {
                case 639:
	            case 640:
	            case 641:
                {
	                A130VariationData1 varData = (A130VariationData1)data;
                    Dependencies.MotorController.SetStatementText(varData._isQuestionBigger ? "C368" : "C369");
                    break;
                }
                case 642:
	            case 643:
                {
	                var castedData = (A130VariationData2) data;
                    Dependencies.MotorController.SetStatementText(castedData._isQuestionBigger ? "C371" : "C370",
	                    new[] {TextTranslator.ValueToId(castedData._numberToCompare)});
	                break;
                }
                case 644:
	            case 645:
                {
                    Dependencies.MotorController.SetStatementText("S4978");
                    break;
                }
                case 646:
	            {
                    Dependencies.MotorController.SetStatementText("S4979");
	                break;
	            }
								case 647:
								{
										Dependencies.MotorController.SetStatementText("S4983");
										break;
								}
                case 648:
                {
                    A130VariationData5 varData = (A130VariationData5)data;
                    Dependencies.MotorController.SetStatementText("C372", new[] { TextTranslator.ValueToId(varData._residu) });
                    break;
                }
                case 660:
                {
		            Dependencies.MotorController.SetStatementText("S5006");
		            break;
                }
            }
        }
        
        /// <summary>
        /// Runs the base help first, then a hint or board change specific to the variation, and
        /// finally records that help ran.
        /// </summary>
        public override void Help(bool calledByHelper)
        {
	        base.Help(calledByHelper);

	        List<int> currentIndexDistribution = Dependencies.Resources.A130ActivityPanel.DISTRIBUTION_INFO[VariationId].GoalIndexes;
	        switch (VariationId)
	        {
		        case 639: // Ordre_1_x_2
		        {
			        Dependencies.MotorController.SetHelpText(((A130VariationData1)_currentStatementData)._isQuestionBigger ? "C373" : "C374", null, UIBaffle.BaffleType.horizontal);
			        base.Help(calledByHelper);
			        break;
		        }
		        case 640:
		        case 641:
		        {
			        A130VariationData1 varData = (A130VariationData1)_currentStatementData;
			        string[] ids;
			        // The four numbers shown are the arrangements IsValidResult compares. For 640
			        // with draggables 3, 4, 5 they are 3, 45, 4 and 35; for 641 with 1, 2, 3, 4
			        // they are 14, 23, 13 and 24.
			        if (VariationId == 640)
			        {
				        ids = new []
				        {
					        TextTranslator.ValueToId(varData.Draggables[0]),
					        TextTranslator.ValueToId(varData.Draggables[1] * 10 + varData.Draggables[2]),
					        TextTranslator.ValueToId(varData.Draggables[1]), 
					        TextTranslator.ValueToId(varData.Draggables[0] * 10 + varData.Draggables[2])
				        };
			        }
			        else
			        {
				        ids = new []
				        {
					        TextTranslator.ValueToId(varData.Draggables[0] * 10 + varData.Draggables[3]),
					        TextTranslator.ValueToId(varData.Draggables[1] * 10 + varData.Draggables[2]),
					        TextTranslator.ValueToId(varData.Draggables[0] * 10 + varData.Draggables[2]), 
					        TextTranslator.ValueToId(varData.Draggables[1] * 10 + varData.Draggables[3])
				        };
			        }
			        Dependencies.MotorController.SetHelpText(varData._isQuestionBigger ? "C375" : "C376", 
				        ids, UIBaffle.BaffleType.vertical);
			        base.Help(calledByHelper);
			        break;
		        }
		        case 642:
		        case 660:
		        {
			        // Submit stays locked while the board is rebuilt, and every filled goal is
			        // emptied first.
			        Motor8Controller mc = Dependencies.MotorController;
			        if (!mc.SubmitButton.IsLocked)
			        {
						    mc.SubmitButton.Lock();
			        }
			        foreach (GoalCase goal in Goals)
			        {
				        goal.ObjectFilling?.ResetCase();
			        }		
			        
			        // Places the first active ball showing either of the first two draggable
			        // values into a randomly chosen one of the first two goals, then locks the
			        // ball and the goal so that they stay put.
			        List<int> correctValues = _currentStatementData.Draggables.GetRange(0, 2);
			        int ballIndex = SearchBallWithNumber(correctValues);
			        int goalIndex = Random.value < .5f ? currentIndexDistribution[0] : currentIndexDistribution[1];
			        Balls[ballIndex].SendToGoal(Goals[goalIndex]);
			        Balls[ballIndex].IsLocked = true;
			        Goals[goalIndex].IsGoalLocked = true;
			        break;
		        }
		        case 643:
		        {
			        Motor8Controller mc = Dependencies.MotorController;
			        if (!mc.SubmitButton.IsLocked)
			        {
                        mc.SubmitButton.Lock();
			        } 
		            ResetWrongBalls();
			        
		            // Uses the ball showing the second draggable value. Statements 0-1 force the
		            // first operand's goal, statements 2-3 the second operand's goal, and later
		            // statements keep the random choice.
		            int ballIndex = SearchBallWithNumber(1);
		            int goalIndex = Random.value < .5f ? currentIndexDistribution[0] : currentIndexDistribution[2];
		            if (_statement < 2)
		            {
		                goalIndex = currentIndexDistribution[0];
		            }
		            if (!(_statement < 2) && _statement < 4)
		            {
		                goalIndex = currentIndexDistribution[2];
		            }
		            Balls[ballIndex].SendToGoal(Goals[goalIndex]);
		            Balls[ballIndex].IsLocked = true;
		            Goals[goalIndex].IsGoalLocked = true;
		            break;
		        }
		        case 644:
		        case 645:
		        {
			        // The panel rearranges its draggables for help before the filled goals are
			        // checked.
			        Dependencies.Resources.A130ActivityPanel.HelpRedistribution();
			        Dependencies.Resources.A130ActivityPanel.ActualizeDraggablesPosition();
			        if (VariationId == 644)
			        {
			            // Goals are taken in pairs, and an even i starts a new pair. The first
			            // filled goal of a pair claims an unused factor group, either the first
			            // two or the last two draggable values, and usedArrays lets each group be
			            // claimed once. Goals whose value lies in the claimed group are locked and
			            // the rest are emptied. Example: draggables 2, 6, 3, 4 with goals 6, 2, 4,
			            // 3 lock all four.
			            int curArray = -1;
			            var usedArrays = new List<int> {0, 1};
			            var factors = new List<int>[]{
			                _currentStatementData.Draggables.GetRange(0, 2),
			                _currentStatementData.Draggables.GetRange(2, 2)
			            };
			            for (var i = 0; i < currentIndexDistribution.Count; i++)
			            {
			                if (i % 2 == 0)
			                {
			                    curArray = -1;
			                }

			                if (!Goals[currentIndexDistribution[i]].ObjectFilling)
			                {
			                    continue;
			                }
			                
			                var number = ReadGoal(currentIndexDistribution[i]);

			                if (curArray == -1)
			                {
			                    for (var j = 0; j < factors.Length; j++)
			                    {
			                        if (!factors[j].Contains(number) || !usedArrays.Contains(j))
			                        {
			                            continue;
			                        }
			                        curArray = j;
			                        usedArrays.Remove(curArray);
			                    }
			                }
			               
			                if (curArray != -1 && factors[curArray].Contains(number))
			                {
				                Goals[currentIndexDistribution[i]].ObjectFilling.IsLocked = true;
				                Goals[currentIndexDistribution[i]].IsGoalLocked = true;
			                }
			                else
			                {
				                Goals[currentIndexDistribution[i]].ObjectFilling.ResetCase();
			                }
			            }
			        }
			        if (VariationId == 645)
			        {
			            A130VariationData3 csData = (A130VariationData3) _currentStatementData;
			            // Lists the allowed goals for each draggable index. Values 0, 1 and 2 each
			            // have one goal, while values 3 and 4 may go to either of the last two
			            // goals. In statement 0 the first two values may also swap.
			            List<List<int>> orderedIndexes= new List<List<int>>() {
			                new List<int>() {currentIndexDistribution[0]},
			                new List<int>() {currentIndexDistribution[1]},
			                new List<int>() {currentIndexDistribution[2]},
			                new List<int>() {currentIndexDistribution[3], currentIndexDistribution[4]},
			                new List<int>() {currentIndexDistribution[3], currentIndexDistribution[4]}
			            };
			            if (_statement == 0)
			            {
			                orderedIndexes[0].Add(currentIndexDistribution[1]);
			                orderedIndexes[1].Add(currentIndexDistribution[0]);
			            }
			        
			            for (var i = 0; i < Goals.Count; i++)
			            {
			                if (!Goals[i].gameObject.activeSelf || !Goals[i].ObjectFilling)
			                {
				                continue;
			                }

			                // IndexOf finds the first draggable with the goal's value, and that
			                // index selects its allowed goals. A filled goal in an allowed place
			                // is locked; otherwise it is emptied.
			                var goalIndex = ReadGoal(i);
			                var ballIndex = csData.Draggables.IndexOf(goalIndex);
			                if (orderedIndexes[ballIndex].Contains(i))
			                {
				                Goals[i].ObjectFilling.IsLocked = true;
				                Goals[i].IsGoalLocked = true;
			                }
			                else
			                {
				                Goals[i].ObjectFilling.ResetCase();
			                }
			            }
			        }

			        break;
		        }
		        case 646:
		        {
			        Dependencies.MotorController.SetHelpText("S5003", null, UIBaffle.BaffleType.horizontal);
										
			        Motor8Controller mc = Dependencies.MotorController;
			        if (!mc.SubmitButton.IsLocked)
			        {
					        mc.SubmitButton.Lock();
			        }

			        // The divisor and quotient goals (positions 2 and 3) are kept and locked when
			        // they hold either of the first two draggable values, and emptied otherwise.
			        List<int> correctValues = ((A130VariationData4)_currentStatementData).Draggables.GetRange(0, 2);
			        bool isGoalOneCorrect = Goals[currentIndexDistribution[2]].ObjectFilling != null 
			                                && correctValues.Contains(int.Parse(((DraggCaseText)Goals[currentIndexDistribution[2]].ObjectFilling).Text.text));
			        bool isGoalTwoCorrect = Goals[currentIndexDistribution[3]].ObjectFilling != null 
			                                && correctValues.Contains(int.Parse(((DraggCaseText)Goals[currentIndexDistribution[3]].ObjectFilling).Text.text));
			        if (isGoalOneCorrect)
			        {
				        Goals[currentIndexDistribution[2]].ObjectFilling.IsLocked = true;
				        Goals[currentIndexDistribution[2]].IsGoalLocked = true;
			        }
			        else if (Goals[currentIndexDistribution[2]].ObjectFilling)
			        {
				        Goals[currentIndexDistribution[2]].ObjectFilling.ResetCase();
			        }
			        if (isGoalTwoCorrect)
			        {
				        Goals[currentIndexDistribution[3]].ObjectFilling.IsLocked = true;
				        Goals[currentIndexDistribution[3]].IsGoalLocked = true;
			        }
			        else if (Goals[currentIndexDistribution[3]].ObjectFilling)
			        {
				        Goals[currentIndexDistribution[3]].ObjectFilling.ResetCase();
			        }
			        
			        // Result digits are always cleared when filled.
			        Goals[currentIndexDistribution[0]].ObjectFilling?.ResetCase();       
			        Goals[currentIndexDistribution[1]].ObjectFilling?.ResetCase();

			        // If neither goal was kept, one of the first two values is sent to a random
			        // one of those two goals and locked there.
			        if (!isGoalOneCorrect && !isGoalTwoCorrect)
			        {
				        int correctValue = Random.value < .5f ? 0 : 1;
				        int goalIndex = Random.value < .5f ? currentIndexDistribution[2] : currentIndexDistribution[3];
				        
				        int ballIndex = SearchBallWithNumber(correctValue);
				        Balls[ballIndex].SendToGoal(Goals[goalIndex]);
				        Balls[ballIndex].IsLocked = true;
				        Goals[goalIndex].IsGoalLocked = true;
			        }
			        break;
		        }
		        case 647:
		        {
			        Motor8Controller mc = Dependencies.MotorController;
			        if (!mc.SubmitButton.IsLocked)
			        {
						    mc.SubmitButton.Lock();
			        } 
		            ResetWrongBalls();

			        // Goal position for each draggable index: 0 goes to position 2, 1 to 3, 2 to
			        // 4, 3 to 1 and 4 to 0. A random index picks which value is placed.
			        var possibleAnswers = new List<int>
			        {
				        currentIndexDistribution[2],
				        currentIndexDistribution[3],
				        currentIndexDistribution[4],
				        currentIndexDistribution[1],
				        currentIndexDistribution[0],
			        };
			        
			        var chosenIndex = Random.Range(0, _currentStatementData.Draggables.Count);
		            var ballIndex = SearchBallWithNumber(chosenIndex);
		            var goalIndex = possibleAnswers[chosenIndex];

                    Balls[ballIndex].SendToGoal(Goals[goalIndex]);
		            Balls[ballIndex].IsLocked = true;
		            Goals[goalIndex].IsGoalLocked = true;
		            break;
		        }
		        case 648:
		        {
		            base.Help(calledByHelper);
		            Dependencies.MotorController.SetHelpText("S5004", null, UIBaffle.BaffleType.horizontal);
		            break;
		        }
	        }
	        // Variation 645's validation reads this until SetVariation clears it.
	        _helpExecuted = true;
        }

        /// <summary>
        /// Returns the first active ball whose text equals Draggables[index], without skipping
        /// locked balls. The loop has no end check, so such a ball must exist.
        /// </summary>
        private int SearchBallWithNumber(int index)
        {
	        var i = 0;
	        while (int.Parse(Balls[i].Text.text) != _currentStatementData.Draggables[index] 
		           || !Balls[i].gameObject.activeSelf)
	        {
		        i++;
	        }
	        return i;
        }
        
        /// <summary>
        /// Same search as above, but it matches any value in numbers.
        /// </summary>
        private int SearchBallWithNumber(List<int> numbers)
        {
            var i = 0;
            while (!numbers.Contains(int.Parse(Balls[i].Text.text))
                       || !Balls[i].gameObject.activeSelf)
            {
                i++;
            }
            return i;
        }
    }
}
