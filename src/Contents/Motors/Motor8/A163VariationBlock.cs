/*
 * Runs a power-comparison exercise in two forms. In variation 652, two drawn powers are shown and
 * the learner drops one of three sign balls into goal 0. Otherwise the sign is shown, and the
 * learner places four number balls as the base and exponent of two powers so that the sign holds.
 * SetVariation stores the drawn relation in _comparation, which IsValidResult, Help and
 * IsCorrectConfiguration all read. For the second form, Help uses PossibilitiesAnalyzer, which
 * enumerates the ways the unplaced balls could fill the empty goals. It uses this to empty goals
 * that block every solution and to place one correct ball.
 */
using System.Collections.Generic;
using Contents.Tools;
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class A163VariationBlock : M8VariationBlock
    {
        private enum ComparationType
        {
            Smaller,
            Bigger,
            Equal
        }
        /// <summary>
        /// Positions of each power's base and exponent. ReadGoal shifts them by one into Goals, and
        /// they index the analyzer's configuration arrays directly.
        /// </summary>
        public const int BASE1_INDEX = 0;
        public const int EXPONENT1_INDEX = 1;
        public const int BASE2_INDEX = 2;
        public const int EXPONENT2_INDEX = 3;
        
        private readonly Dictionary<ComparationType, string> COMPARATION_SIGNS = new Dictionary<ComparationType, string>()
        {
            {ComparationType.Smaller, "<" },
            {ComparationType.Bigger, ">" },
            {ComparationType.Equal, "=" }
        };
        /// <summary>
        /// Expected relation between the two powers, drawn anew in each SetVariation.
        /// </summary>
        private ComparationType _comparation;
        
        protected override void InitVariation()
        {
            Dependencies.Resources.A163ActivityPanel.gameObject.SetActive(true);
            Dependencies.MotorController.Balls = Balls = Dependencies.Resources.A163ActivityPanel.Draggables;
            Dependencies.MotorController.Goals = Goals = Dependencies.Resources.A163ActivityPanel.Goals;
            Dependencies.MotorController.ChangeStepComposition(1);
        }
        
        protected override void SetVariation()
        {
            SetStatementText();
            if(VariationId == 652)
            {
                int base1; int exponent1; int base2; int exponent2;
                // Half the time the second power swaps base and exponent (a^b against b^a). Int
                // Random.Range excludes its upper bound, so values run 2..8. Example: 3 and 5 give
                // 3^5 = 243 against 5^3 = 125, Bigger; 2 and 4 give 16 against 16, Equal, as does
                // any equal draw.
                if(Random.value < 0.5f)
                {
                    base1 = Random.Range(2, 9);
                    exponent1 = Random.Range(2, 9);
                    base2 = exponent1;
                    exponent2 = base1;
                }
                else
                {
                    base1 = Random.Range(3, 19);
                    exponent1 = Random.Range(3, 6);
                    // incrementSign is -1 or +1. The base moves one way and the exponent the
                    // other, e.g. 5^4 = 625 against 6^3 = 216 gives Bigger.
                    int incrementSign = Random.Range(0, 2) * 2 - 1;
                    base2 = base1 + incrementSign;
                    exponent2 = exponent1 - incrementSign;
                }
                
                _comparation = CompareNumbers((int)Mathf.Pow(base1, exponent1), (int)Mathf.Pow(base2, exponent2));
                Dependencies.Resources.A163ActivityPanel.SetDistributionV652(base1, exponent1,base2, exponent2);
            }
            else
            {
                // Bases are drawn from 3..8 and exponents from 2..4. The shown sign is the
                // relation of the drawn powers, so placing the numbers in their drawn order is
                // always one valid answer.
                var base1 = Random.Range(3, 9);
                var base2 = Random.Range(3, 9);
                var exponent1 = Random.Range(2, 5);
                var exponent2 = Random.Range(2, 5);
                _comparation = CompareNumbers((int)Mathf.Pow(base1, exponent1), (int)Mathf.Pow(base2, exponent2));
                List<int> ballsNums = new List<int> {base1, exponent1, base2, exponent2 };
                Dependencies.Resources.A163ActivityPanel.SetDistributionV653(ballsNums, ComparationToSign(_comparation));
            }
        }

        
        protected override bool IsValidResult()
        {
            if(VariationId == 652)
            {
                return ReadGoalComparation(0) == _comparation;
            }
            else
            {
                // Goals 1 to 4 hold base1, exponent1, base2 and exponent2, and each must hold
                // parseable text. Any placement whose powers compare the same way passes, not only
                // the drawn one: for Smaller, both 3^2 < 4^3 and 4^2 < 3^4 pass.
                int pow1 = (int)Mathf.Pow(ReadGoal(BASE1_INDEX, false), ReadGoal(EXPONENT1_INDEX, false));
                int pow2 = (int)Mathf.Pow(ReadGoal(BASE2_INDEX, false), ReadGoal(EXPONENT2_INDEX, false));
                return CompareNumbers(pow1, pow2) == _comparation;
            }
        }
        private void SetStatementText()
        {
            if(VariationId == 652)
                Dependencies.MotorController.SetStatementText("S4924");
            else
                Dependencies.MotorController.SetStatementText("S4926");
        }
        
        public override void Help(bool calledByHelper)
        {
            if (VariationId == 652)
            {
                // With the sign goal empty, a sign ball among the first three is redrawn until its
                // sign is wrong, and that ball is hidden.
                if(!Goals[0].ObjectFilling)
                {
                    int rand;
                    do rand = Random.Range(0, 3);
                    while(SignToComparation(Balls[rand].Text.text) == _comparation);

                    
                    Balls[rand].gameObject.SetActive(false);
                }
                // Eliminamos los goals no válidos
                else if(ReadGoalComparation(0) != _comparation)
                {
                    // A wrong sign sits in the goal: the ball showing the same text is found and
                    // hidden.
                    string s = (Goals[0].ObjectFilling as DraggCaseText).Text.text;
                    Balls[SearchDraggableWith(s)].gameObject.SetActive(false);
                }
                LockBalls(false);
            }
            else
            {
                // The first three balls and goal 0 are left out, so analyzer indices are offset:
                // draggable i is Balls[i + 3] and goal i is Goals[i + 1].
                var draggablesToAnalize = Balls.GetRange(3, Balls.Count - 3);
                var goalsToAnalize = Goals.GetRange(1, Goals.Count - 1);

                PossibilitiesAnalyzer possibilitiesAnalyzer = new PossibilitiesAnalyzer(draggablesToAnalize, goalsToAnalize, IsCorrectConfiguration);
                // No completion of the current placement satisfies the relation, so some placed
                // balls are sent back first.
                if (possibilitiesAnalyzer.ActualPossibleCombinations.Count == 0)
                {
                    KickWrongDraggables(possibilitiesAnalyzer);
                }
                // With two or fewer balls unplaced, no ball is placed for the learner.
                if (possibilitiesAnalyzer.NumberDraggablesNotInserted() > 2)
                {
                    CorrectOneDraggable(possibilitiesAnalyzer);
                }
                FixCorrectBalls();
            }
        }

        /// <summary>
        /// isV652 false shifts i by one to skip goal 0. The slot must hold a DraggCaseText whose
        /// text parses as an int.
        /// </summary>
        private int ReadGoal(int i, bool isV652)
        {
            int index = i + (isV652 ? 0 : 1);
            var nSymbol = (Goals[index].ObjectFilling as DraggCaseText).Text;
            return int.Parse(nSymbol.text);
        }
        
        private ComparationType ReadGoalComparation(int i)
        {
            var cSymbol = (Goals[i].ObjectFilling as DraggCaseText).Text;
            
            return SignToComparation(cSymbol.text);
        }

        private string ComparationToSign(ComparationType comp)
        {
            return COMPARATION_SIGNS[comp];
        }

        /// <summary>
        /// Text that matches no sign falls back to Smaller.
        /// </summary>
        private ComparationType SignToComparation(string sign)
        {
            foreach(var c in COMPARATION_SIGNS)
            {
                if(c.Value == sign)
                    return c.Key;
            }
            return ComparationType.Smaller;
        }

        private ComparationType CompareNumbers(int a, int b)
        {
            ComparationType comp = ComparationType.Equal;
            if (a < b)
                comp = ComparationType.Smaller;
            else if (a > b)
                comp = ComparationType.Bigger;
            return comp;
        }

        /// <summary>
        /// Returns the first ball whose text equals text. The loop has no upper bound, so the text
        /// must be present on some ball.
        /// </summary>
        private int SearchDraggableWith(string text)
        {
            for(var i = 0; ; i++)
            {
                if(text == Balls[i].Text.text)
                    return i;
            }
        }

        /// <summary>
        /// Random.Range(0, Goals.Count - 1) covers exactly the analyzed goals. Indices are redrawn
        /// until an empty one comes up, so at least one must be empty. The ball that a random valid
        /// combination puts in that goal is then sent there, which needs at least one stored
        /// combination.
        /// </summary>
        private void CorrectOneDraggable(PossibilitiesAnalyzer possibilitiesAnalyzer)
        {
            int goalNum;
            do
            {
                goalNum = Random.Range(0, Goals.Count - 1);
            }
            while(Goals[goalNum + 1].ObjectFilling != null);

            var randomComb = possibilitiesAnalyzer.GetRandomCombination();

            Balls[randomComb[goalNum] + 3].SendToGoal(Goals[goalNum + 1]);
        }

        /// <summary>
        /// Empties the chosen goals, shifted by one past goal 0, and then recomputes the
        /// combinations so that later steps see the new placement.
        /// </summary>
        private void KickWrongDraggables(PossibilitiesAnalyzer possibilitiesAnalyzer)
        {
            var goalsToKick = possibilitiesAnalyzer.GoalsToRemoveToPossible(PrioritizedPairs);

            foreach (int goalToKick in goalsToKick)
            {
                Goals[1 + goalToKick].ObjectFilling.ResetCase();
            }

            possibilitiesAnalyzer.RecalculatePossibleCombinations();
        }

        /// <summary>
        /// goalConfiguration holds one analyzer draggable index per analyzed goal, in base1,
        /// exponent1, base2, exponent2 order. Candidate numbers are read from those balls rather
        /// than from the goals.
        /// </summary>
        private bool IsCorrectConfiguration(int[] goalConfiguration)
        {
            int BasePowPos1 = (int)Mathf.Pow(ReadDraggCaseV253(goalConfiguration[BASE1_INDEX]), ReadDraggCaseV253(goalConfiguration[EXPONENT1_INDEX]));
            int BasePowPos2 = (int)Mathf.Pow(ReadDraggCaseV253(goalConfiguration[BASE2_INDEX]), ReadDraggCaseV253(goalConfiguration[EXPONENT2_INDEX]));

            return _comparation == CompareNumbers(BasePowPos1, BasePowPos2);
        }

        private int ReadDraggCaseV253(int index)
        {
            const int OFFSET = 3;

            return int.Parse(Balls[index + OFFSET].Text.text);
        }

        /// <summary>
        /// Lower values are tried first when choosing goals to empty. The score is twice the number
        /// of empty goals after removal, counting goals that were already empty. With exactly two
        /// empty, a pair of equal parity (both bases 0 and 2, or both exponents 1 and 3) scores one
        /// less: emptying 0 and 2 gives 3, while 0 and 1 gives 4.
        /// </summary>
        private int PrioritizedPairs(int[] configuration)
        {
            List<int> notInserted = new List<int>();
            for(int i = 0; i < configuration.Length; i++)
            {
                if(configuration[i] == -1)
                {
                    notInserted.Add(i);
                }
            }

            int priority = notInserted.Count * 2;
            if(notInserted.Count == 2)
            {
                if(notInserted[0] % 2 == notInserted[1] % 2)
                {
                    priority--;
                }
            }
            return priority;
        }
    }

    /// <summary>
    /// Enumerates how unplaced draggables could fill empty goals. A configuration has one entry per
    /// goal, holding its draggable's index in _draggCases or -1 when empty.
    /// ActualPossibleCombinations is a snapshot refreshed only by RecalculatePossibleCombinations,
    /// while GoalsToRemoveToPossible and NumberDraggablesNotInserted read the goals live.
    /// </summary>
    public class PossibilitiesAnalyzer
    {
        public delegate bool IsCorrectResponse(int[] configuration);
        public delegate int AnalizePriority(int[] draggablesToKick);

        List<DraggCaseText> _draggCases;
        List<GoalCase> _goals;
        IsCorrectResponse _isCorrect;
        public List<int[]> ActualPossibleCombinations {get; private set;}

        System.Comparison<PrioritizedKickDraggables> _kickDraggableComparison = 
            (PrioritizedKickDraggables kickDraggable1, PrioritizedKickDraggables kickDraggable2) =>
            {return kickDraggable1.Priority.CompareTo(kickDraggable2.Priority);};

        public PossibilitiesAnalyzer(List<DraggCaseText> draggCases, List<GoalCase> goals, IsCorrectResponse isCorrect)
        {
            _draggCases = draggCases;
            _goals = goals;
            _isCorrect = isCorrect;

            RecalculatePossibleCombinations();
        }

        public void RecalculatePossibleCombinations()
        {
            ActualPossibleCombinations = FindPossibleConfigurations();
        }

        /// <summary>
        /// Int Random.Range excludes the upper bound, so any stored combination can be picked; the
        /// list must not be empty.
        /// </summary>
        public int[] GetRandomCombination()
        {
            return ActualPossibleCombinations[Random.Range(0, ActualPossibleCombinations.Count)];
        }

        /// <summary>
        /// Best-first search for a set of filled goals whose removal allows a valid completion. It
        /// starts with each filled goal alone at priority 0. Each round tests the head and returns
        /// it on success. Otherwise it adds copies extended by one filled goal of higher index,
        /// scored by analizePriority, then drops the head and re-sorts. Filled goals 0, 1 and 3
        /// give {0}, {1}, {3}, then {0,1}, {0,3} and so on. The result is empty if no set works.
        /// </summary>
        private List<int> GoalsToRemoveToPossible(int[] configuration, AnalizePriority analizePriority)
        {
            List< PrioritizedKickDraggables > analizables = new List<PrioritizedKickDraggables>();
            for(int i = 0; i < configuration.Length; i++)
            {
                if(configuration[i] != -1)
                    analizables.Add(new PrioritizedKickDraggables(i));
            }

            while(analizables.Count != 0)
            {
                int[] configurationToAnalize = GetConfigurationRemoveDraggables(configuration, analizables[0].Draggables);
                if(FindPossibleConfigurations(configurationToAnalize).Count != 0)
                {
                    return analizables[0].Draggables;
                }

                for(int j = analizables[0].Draggables[analizables[0].Draggables.Count - 1]; j < configurationToAnalize.Length; j++)
                {
                    if(configurationToAnalize[j] != -1)
                    {   
                        PrioritizedKickDraggables actualAnalizable = new PrioritizedKickDraggables(analizables[0]);
                        actualAnalizable.Draggables.Add(j);
                        actualAnalizable.Priority = analizePriority(GetConfigurationRemoveDraggables(configuration, actualAnalizable.Draggables));
                        
                        analizables.Add(actualAnalizable);
                    }
                }

                analizables.RemoveAt(0);
                analizables.Sort(_kickDraggableComparison);
            }
            return new List<int>();
        }

        /// <summary>
        /// Works on a copy, so the caller's configuration is left unchanged.
        /// </summary>
        private int[] GetConfigurationRemoveDraggables(int[] originConfiguration, List<int> goalsToRemove)
        {
            int[] configurationToReturn = new int[originConfiguration.Length];
            originConfiguration.CopyTo(configurationToReturn, 0);

            foreach(int goalToRemove in goalsToRemove)
            {
                configurationToReturn[goalToRemove] = -1;
            }
            return configurationToReturn;
        }
 
        

        public List<int> GoalsToRemoveToPossible(AnalizePriority analizePriority)
        {
            return GoalsToRemoveToPossible(GetActualConfiguration(), analizePriority);
        }

        /// <summary>
        /// Every extended set scores 0, so larger sets are not ranked against each other.
        /// </summary>
        public List<int> GoalsToRemoveToPossible()
        {
            AnalizePriority analizePriority = (int[] draggablesToKick) => {return 0;};
            return GoalsToRemoveToPossible(GetActualConfiguration(), analizePriority);
        }
            
        private List<int[]> FindPossibleConfigurations()
        {
            return FindPossibleConfigurations(GetActualConfiguration());
        }

        /// <summary>
        /// Fills the first -1 with each unplaced draggable in turn and recurses, keeping full
        /// arrays that _isCorrect accepts. Each level copies its input, so kept arrays are distinct
        /// even though the loop reuses configurationToAnalize. Two empty goals and 3 free
        /// draggables test 3*2 = 6 arrays; if empty goals outnumber free draggables, nothing is
        /// kept.
        /// </summary>
        private List<int[]> FindPossibleConfigurations(int[] goalConfiguration)
        {
            int position = FindFirstOf(-1, goalConfiguration);
            bool finishedAnalisis = position == -1;
            
            List<int[]> possibilities = new List<int[]>();
            List<int> draggCasesNotInserted = DraggCasesNotInserted(goalConfiguration);

            int[] configurationToAnalize = new int[goalConfiguration.Length];
            goalConfiguration.CopyTo(configurationToAnalize, 0);
            
            if (!finishedAnalisis)
            {
                for(int i = 0; i < draggCasesNotInserted.Count; i++)
                {
                    configurationToAnalize[position] = draggCasesNotInserted[i];
                    possibilities.AddRange(FindPossibleConfigurations(configurationToAnalize));
                }
            }
            else if(_isCorrect(configurationToAnalize))
            {
                possibilities.Add(configurationToAnalize);
            }
            return possibilities;
        }

        private int[] GetActualConfiguration()
        {
            int[] goalsConfiguration = new int[_goals.Count];
            for(int i = 0; i < _goals.Count; i++)
            {
                // IndexOf gives -1 for an empty goal, or for one holding a DraggCaseText outside
                // _draggCases.
                goalsConfiguration[i] = _draggCases.IndexOf(_goals[i].ObjectFilling as DraggCaseText);
            }
            return goalsConfiguration;
        }



        private int FindFirstOf(int i, int[] array)
        {
            List<int> mirror = new List<int>(array);
            return mirror.IndexOf(i);
        }

        private List<int> DraggCasesNotInserted(int[] goalConfiguration)
        {
            List<int> draggCasesNotInserted = GenerateIndexList(_draggCases.Count);

            for(int i = 0; i < goalConfiguration.Length; i++)
            {
                if(goalConfiguration[i] != -1)
                {
                    draggCasesNotInserted.Remove(goalConfiguration[i]);
                }
            }
            return draggCasesNotInserted;
        }
    
        public int NumberDraggablesNotInserted()
        {
            return DraggCasesNotInserted(GetActualConfiguration()).Count;
        }

        private List<int> GenerateIndexList(int lenght)
        {
            List<int> indexList = new List<int>();
            for(int i = 0; i < lenght; i++)
            {
                indexList.Add(i);
            }
            return indexList;
        }
        /// <summary>
        /// Candidate set of goal indices to empty, with its search priority.
        /// </summary>
        private class PrioritizedKickDraggables
        {
            public List<int> Draggables {get; private set;}

            public int Priority {get; set;}
            
            public PrioritizedKickDraggables(int i)
            {
                var draggableList = new List<int>();
                draggableList.Add(i);
                Draggables = draggableList;
                Priority = 0;
            }
            /// <summary>
            /// Copies the list, so extending the copy leaves the original candidate unchanged.
            /// </summary>
            public PrioritizedKickDraggables(PrioritizedKickDraggables copy)
            {
                Draggables = new List<int>(copy.Draggables);
                Priority = copy.Priority;
            }
        }
    }
}
