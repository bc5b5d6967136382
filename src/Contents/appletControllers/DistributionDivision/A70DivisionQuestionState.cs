/*
 * Ends a division activity with two short questions about the solved operation. On entry the
 * questions panel opens above the operation and two distinct question types are drawn, one of
 * which is always TotalDistributedElements. Their expected answers are read from the operation's
 * last coefficient and last remainder, and the first input is selected. Submitting fills in and
 * locks every answer and waits three seconds. It then closes the panel, resets the operation and
 * grid, and ends the statement.
 */
using Core.TranslationModule.Components;
using System.Collections;
using UnityEngine;

namespace Contents.AppletControllers.DistributionDivision
{
    public class A70DivisionQuestionState : A70StateHandler
    {
        private A70QuestionsPanel.QuestionParameters _firstQuestion;
        private A70QuestionsPanel.QuestionParameters _secondQuestion;
        /// <summary>
        /// Cached so each submission reuses the same wait object instead of allocating a new one.
        /// </summary>
        private readonly WaitForSeconds _endStatementWaitTimeInSeconds = new WaitForSeconds(3f);
        
        public A70DivisionQuestionState(A70Controller controller) : base(controller) { }

        public override void OnEnter()
        {
            base.OnEnter();
            EnableCanvases();
            GenerateRandomQuestions();
            SetPanelQuestions();
            SelectFirstPanel();
        }

        private void EnableCanvases()
        {
            Controller.QuestionsPanel.Open();
            // Lifts the operation canvas to the panel's sorting order and layer, so the operation
            // stays visible beside the questions.
            Controller.Operation.ChangeCanvasParameters(Controller.QuestionsPanel.SortingOrderCanvas, Controller.QuestionsPanel.SortingLayerId, true);
        }

        private void SetPanelQuestions()
        {
            Controller.QuestionsPanel.SetQuestionParameters(new[]{_firstQuestion, _secondQuestion});
        }

        private void SelectFirstPanel()
        {
            Controller.QuestionsPanel.Panels[0].InputField.ManualSelect();
        }
        
        public override void OnExit()
        { 
            Controller.Keyboard.CloseAnimatedNumericKeyboard();
        }

        public override void OnSubmitButton()
        {
            // Runs as a coroutine so the revealed answers stay on screen during the wait before
            // the panel closes.
            Controller.StartCoroutine(EndStatementCoroutine());    
        }
        
        public override bool IsSubmitButtonActive()
        {
            return Controller.QuestionsPanel.AreInputsFilled;
        }
        
        public override bool IsValidInput()
        {
            return Controller.QuestionsPanel.AreInputsFilled;
        }

        public override SubmitNextStateType SubmitNextState()
        {
           if (Controller.QuestionsPanel.AreAllResultsCorrect)
           {
               return SubmitNextStateType.Continue;
           }
           
           // Any wrong answer gives Help while HelpCalls is zero and Solve afterwards.
           return HelpCalls != 0 ? SubmitNextStateType.Solve : SubmitNextStateType.Help;
        }
        
        private void GenerateRandomQuestions()
        {
            // Question indices come from the enum's member count, here three, and are cast back to
            // QuestionType below, so the enum's order defines each index.
            var questionTypes = System.Enum.GetNames(typeof(A70QuestionsPanel.QuestionType)).Length;
            var firstQuestion = Random.Range(0, questionTypes);
            int secondQuestion;
            
            do
            {
                // Redrawn until the pair is valid. If the first draw is 2 (ElementsPerRobot), the
                // second must be 0; if the first is 0, the second may be 1 or 2.
                secondQuestion = Random.Range(0, questionTypes);
            } while (!AreFinalQuestionsValid(firstQuestion, secondQuestion));
            
            _firstQuestion = AssignParametersAndQuestion((A70QuestionsPanel.QuestionType)firstQuestion);
            _secondQuestion = AssignParametersAndQuestion((A70QuestionsPanel.QuestionType)secondQuestion);
        }
        
        private IEnumerator EndStatementCoroutine()
        {
            Controller.LockUI();

            foreach (var panel in Controller.QuestionsPanel.Panels)
            {
                panel.Solve();
                panel.Lock();
            }

           // During the wait the UI stays locked and the answers show in green.
           yield return _endStatementWaitTimeInSeconds; 				

           Controller.QuestionsPanel.Close();
            Controller.Operation.CanvasOriginalState();
            Controller.Operation.ResetOperation(true);
            Controller.Composer.CloseGridBlind();
            Controller.UnLockUI();
            Controller.EndStatement();
        }

        /// <summary>
        /// Example with last coefficient 7 and divisor 5: TotalDistributedElements expects 35 and
        /// ElementsPerRobot expects 7. Remainder expects the last remainder's text parsed as an
        /// int.
        /// </summary>
        private A70QuestionsPanel.QuestionParameters AssignParametersAndQuestion(A70QuestionsPanel.QuestionType type)
        {
            A70QuestionsPanel.QuestionParameters parameters = new A70QuestionsPanel.QuestionParameters();
            switch (type)
            {
                case A70QuestionsPanel.QuestionType.TotalDistributedElements:
                    parameters =
                        new A70QuestionsPanel.QuestionParameters(
                            int.Parse(Controller.Operation.LastCoefficient.InputField.Text) *
                            Controller.Division.Divisor,
                            TextTranslator.GetCurrentLanguageValue("S4788", 0, out _, false), type);
                    break;
                case A70QuestionsPanel.QuestionType.Remainder:
                    parameters = new A70QuestionsPanel.QuestionParameters(
                        int.Parse(Controller.Operation.LastRemainder.InputField.Text),
                        TextTranslator.GetCurrentLanguageValue("S4690", 0, out _, false), type);
                    break;
                case A70QuestionsPanel.QuestionType.ElementsPerRobot:
                    parameters = new A70QuestionsPanel.QuestionParameters(
                        int.Parse(Controller.Operation.LastCoefficient.InputField.Text),
                        TextTranslator.GetCurrentLanguageValue("S4829", 0, out _, false), type);
                    break;
            }

            return parameters;
        }
        /// <summary>
        /// A pair is valid when the indices differ and either one equals
        /// REQUIRED_FINAL_QUESTION_INDEX, so the required question appears exactly once.
        /// </summary>
        private bool AreFinalQuestionsValid(int firstQuestion, int secondQuestion)
        {
            var isJustOneFinalQuestion = firstQuestion == A70QuestionsPanel.REQUIRED_FINAL_QUESTION_INDEX ||
                                         secondQuestion == A70QuestionsPanel.REQUIRED_FINAL_QUESTION_INDEX;
                
            return firstQuestion != secondQuestion && isJustOneFinalQuestion;
        }
    }
}
