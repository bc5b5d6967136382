/*
 * Collects performance counts across a run of division statements. Per-statement state is fed in
 * through TriggerMetricAction: operation mistakes, coefficient-adding mistakes, question results
 * and the last strategy help. ResetStatement clears that state. FinishedStatement folds it into
 * CurrentMetrics, adding exactly one to one counter in each of the operation, adding-coefficients
 * and division-question groups. Initialize must run first, since it creates CurrentMetrics and
 * resets the question tracker.
 */
namespace Contents.AppletControllers.DistributionDivision
{
    public class A70Metric
    {
        private int _operationMistakes;
        private int _addingCoefficientsMistakes;
        /// <summary>
        /// A mutable struct held in a field, so calls such as MakeMistake change it in place.
        /// Copying it to a local and calling methods there would change only the copy.
        /// </summary>
        private ActionType _divisionQuestions;
        /// <summary>
        /// Only the most recent strategy help action is kept, because the two help actions
        /// overwrite each other.
        /// </summary>
        private A70StrategyHelp.StrategyHelpType _strategyHelpState;

        
        /// <summary>
        /// Null until Initialize runs. Every MetricType key that the Check methods increment is
        /// created there, so their lookups always find a key.
        /// </summary>
        public System.Collections.Generic.Dictionary<MetricType, int> CurrentMetrics { get; private set; }

        public void Initialize()
        {
            ResetComponents();

            CurrentMetrics = new System.Collections.Generic.Dictionary<MetricType, int>
            {
                { 
                    MetricType.OperationSolvedNoMistakes, 
                    0 
                },
                { 
                    MetricType.OperationSolvedNoMistakesHelp, 
                    0 
                },
                { 
                    MetricType.OperationSolvedLowMistakes, 
                    0 
                },
                { 
                    MetricType.OperationSolvedLowMistakesHelp, 
                    0 
                },
                { 
                    MetricType.OperationSolvedHighMistakes, 
                    0 
                },
                { 
                    MetricType.OperationSolvedHighMistakesHelp, 
                    0 
                },
                { 
                    MetricType.AddingCoefficientsCorrect, 
                    0 
                },
                { 
                    MetricType.AddingCoefficientsMistake, 
                    0 
                },
                { 
                    MetricType.AddingCoefficientsWrong, 
                    0 
                },
                { 
                    MetricType.DivisionQuestionsCorrect, 
                    0 
                },
                { 
                    MetricType.DivisionQuestionHalfCorrect, 
                    0 
                },
                { 
                    MetricType.DivisionQuestionsWrong, 
                    0 
                },
                {
                    MetricType.Fill,
                    12
                }
            };
        }

        private void ResetComponents()
        {
            _operationMistakes = 0;
            _addingCoefficientsMistakes = 0;
            // Reset sets IsCorrect to true. A default ActionType reports false, so this call is
            // what lets an untouched statement count as correct.
            _divisionQuestions.Reset();
            _strategyHelpState = A70StrategyHelp.StrategyHelpType.None;
        }
        
        public void TriggerMetricAction(MetricAction action)
        {
            switch (action)
            {
                case MetricAction.MistakeInOperation:
                    _operationMistakes++;
                    break;
                case MetricAction.StrategyHelpExceededCoefficients:
                    _strategyHelpState = A70StrategyHelp.StrategyHelpType.ExceedsPartialCoefficients;
                    break;
                case MetricAction.StrategyHelpByError:
                    _strategyHelpState = A70StrategyHelp.StrategyHelpType.ExceedsMultiplicationValues;
                    break;
                // An error and a failure each count as one adding mistake.
                case MetricAction.ErrorAddingCoefficients:
                case MetricAction.FailedAddingCoefficients:
                    _addingCoefficientsMistakes++;
                    break;
                case MetricAction.ErrorInDivisionQuestion:
                    _divisionQuestions.MakeMistake();
                    break;
                case MetricAction.FailedDivisionQuestion:
                    _divisionQuestions.Fail();
                    break;
                case MetricAction.ResetStatement:
                    ResetComponents();
                    break;
                // Finishing does not clear the per-statement counters; a ResetStatement is what
                // starts the next statement from zero.
                case MetricAction.FinishedStatement:
                    HandleMetricParameters();
                    break;
            }
        }

        private void HandleMetricParameters()
        {
            CheckOperationAndStrategyHelp();
            CheckAddingCoefficients();
            CheckDivisionQuestions();
        }

        private void CheckOperationAndStrategyHelp()
        {
            // Mistakes are banded as none, one or two, and three or more, and each band is split
            // by whether any strategy help was recorded. Example: two mistakes after
            // StrategyHelpByError increments OperationSolvedLowMistakesHelp.
            if (_operationMistakes == 0)
            {
                if (_strategyHelpState == A70StrategyHelp.StrategyHelpType.None)
                {
                    CurrentMetrics[MetricType.OperationSolvedNoMistakes]++;
                }
                else
                {
                    CurrentMetrics[MetricType.OperationSolvedNoMistakesHelp]++;
                }
            }
            else if (_operationMistakes <= 2)
            {
                if (_strategyHelpState == A70StrategyHelp.StrategyHelpType.None)
                {
                    CurrentMetrics[MetricType.OperationSolvedLowMistakes]++;
                }
                else
                {
                    CurrentMetrics[MetricType.OperationSolvedLowMistakesHelp]++;
                }
            }
            else
            {
                if (_strategyHelpState == A70StrategyHelp.StrategyHelpType.None)
                {
                    CurrentMetrics[MetricType.OperationSolvedHighMistakes]++;
                }
                else
                {
                    CurrentMetrics[MetricType.OperationSolvedHighMistakesHelp]++;
                }
            }
        }
        
        private void CheckAddingCoefficients()
        {
            // Zero mistakes counts as correct, exactly one as a single mistake, and two or more as
            // wrong.
            if (_addingCoefficientsMistakes == 0)
            {
                CurrentMetrics[MetricType.AddingCoefficientsCorrect]++;
            }
            else if (_addingCoefficientsMistakes == 1)
            {
                CurrentMetrics[MetricType.AddingCoefficientsMistake]++;
            }
            else
            {
                CurrentMetrics[MetricType.AddingCoefficientsWrong]++;
            }
        }
        
        private void CheckDivisionQuestions()
        {
            // A question failure without any mistake leaves IsCorrect false and Mistakes 0, so it
            // lands in DivisionQuestionsWrong, as do two or more mistakes. Exactly one mistake
            // counts as half correct.
            if (_divisionQuestions.IsCorrect)
            {
                CurrentMetrics[MetricType.DivisionQuestionsCorrect]++;
            }
            else if (_divisionQuestions.Mistakes == 1)
            {
                CurrentMetrics[MetricType.DivisionQuestionHalfCorrect]++;
            }
            else
            {
                CurrentMetrics[MetricType.DivisionQuestionsWrong]++;
            }
        }
        
        /// <summary>
        /// Tracks one statement's question outcome: MakeMistake counts a mistake and marks the
        /// outcome incorrect, while Fail only marks it incorrect.
        /// </summary>
        private struct ActionType
        {
            public int Mistakes => _mistakes;
            private int _mistakes;

            public bool IsCorrect => _isCorrect;
            private bool _isCorrect;

            public void MakeMistake()
            {
                _mistakes += 1;
                _isCorrect = false;
            }

            public void Fail()
            {
                _isCorrect = false;
            }

            public void Reset()
            {
                _mistakes = 0;
                _isCorrect = true;
            }
        }

        /// <summary>
        /// Inputs to TriggerMetricAction. The two statement values decide when counters are cleared
        /// and when they are folded into CurrentMetrics.
        /// </summary>
        public enum MetricAction
        {
            MistakeInOperation,
            StrategyHelpExceededCoefficients,
            StrategyHelpByError,
            ErrorAddingCoefficients,
            FailedAddingCoefficients,
            ErrorInDivisionQuestion,
            FailedDivisionQuestion,
            ResetStatement,
            FinishedStatement,
        }

        /// <summary>
        /// Keys of CurrentMetrics. Each Check method increments exactly one key of its own group
        /// per finished statement.
        /// </summary>
        public enum MetricType
        {
            OperationSolvedNoMistakes,
            OperationSolvedNoMistakesHelp,
            OperationSolvedLowMistakes,
            OperationSolvedLowMistakesHelp,
            OperationSolvedHighMistakes,
            OperationSolvedHighMistakesHelp,
            AddingCoefficientsCorrect,
            AddingCoefficientsMistake,
            AddingCoefficientsWrong,
            DivisionQuestionsCorrect,
            DivisionQuestionHalfCorrect,
            DivisionQuestionsWrong,
            Fill = 14,
        }
    }
}
