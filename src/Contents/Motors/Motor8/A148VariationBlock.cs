/*
 * Runs one prime-number sorting activity on the A148 panel across variations 636, 637 and 638.
 * InitVariation shows the panel and hands its draggables and goals to the shared motor controller.
 * Each SetVariation advances to the next statement of the variation, swaps in that statement's
 * goals and sets the matching instruction text. Checking and help both read the statement's
 * CorrectionMode through the same `_statement` index, so SetVariation must run before either is
 * called.
 */
using Contents.Motors.Motor8.A148;
using Contents.Tools;
using Utils;
using Core.UI.Others;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class A148VariationBlock: M8VariationBlock
    {
        /// <summary>
        /// Index of the current statement within the variation; starts at -1 so the first
        /// SetVariation moves it to 0.
        /// </summary>
        private int _statement = -1;
        
        /// <summary>
        /// Shows the panel and points both this block and the motor controller at the same Balls
        /// and Goals collections, so drags and checks work on one set of objects.
        /// </summary>
        protected override void InitVariation()
        {
            Dependencies.Resources.A148ActivityPanel.gameObject.SetActive(true);
            Dependencies.MotorController.Balls = Balls = Dependencies.Resources.A148ActivityPanel.Draggables;
            Dependencies.MotorController.Goals = Goals = Dependencies.Resources.A148ActivityPanel.Goals;
            Dependencies.MotorController.ChangeStepComposition(1);
        }

        protected override void SetVariation()
        {
            // Advances and wraps the index: with 3 statements it runs 0, 1, 2, 0, and so on.
            _statement++;
            _statement %= Dependencies.Resources.A148ActivityPanel.Parameters.GetNumberStatements(VariationId);
            // SetStatement returns a new goal list for this statement, so Goals is reassigned on
            // both this block and the controller to keep them in step.
            List<GoalCase> goals =  Dependencies.Resources.A148ActivityPanel.SetStatement(VariationId, _statement);
            Dependencies.MotorController.Goals = Goals = goals;
            SetStatementText();
        }

        /// <summary>
        /// Passes only when every shown integer goal holds a number whose primality matches the
        /// statement's CorrectionMode and no two shown goals hold the same number; with no shown
        /// goals it returns true.
        /// </summary>
        protected override bool IsValidResult()
        {
            bool result = true;
            List<int> readNumbers = new List<int>();
            foreach (IntegerGoals integerGoal in Dependencies.Resources.A148ActivityPanel.IntegerGoals)
            {
                if (integerGoal.gameObject.activeSelf)
                {
                    // IsPrime requires a prime in each goal, and IsNotPrime requires a non-prime.
                    bool shouldBePrime = Dependencies.Resources.A148ActivityPanel.Parameters.GetParameters(VariationId, _statement).CorrectionMode == CorrectionMode.IsPrime;
                    bool correctPrime = Utils.UtilFunctions.IsPrimeNumber(integerGoal.ReadNum()) == shouldBePrime;
                    bool notRepeated = !readNumbers.Contains(integerGoal.ReadNum());
                    readNumbers.Add(integerGoal.ReadNum());
                    // The non-short-circuit & keeps scanning after a failure, so every shown
                    // number is still recorded in readNumbers.
                    result = result & correctPrime & notRepeated;
                }
            }
            return result;
        }

        /// <summary>
        /// Locks the UI while the panel corrects goals, and for variation 637 also places
        /// even-numbered balls, then shows the help grid and unlocks the UI again.
        /// </summary>
        public override void Help(bool calledByHelper)
        {
            Motor8Controller motorController = Dependencies.MotorController;
            motorController.LockUI();
            
            A148Distribution activityPanel = Dependencies.Resources.A148ActivityPanel;

            switch (VariationId)
            {
                case 636:
                case 638:
                {
                    activityPanel.CheckCorrectIntegerGoals(VariationId, _statement);
                    break;
                }
                case 637:
                {
                    activityPanel.CheckCorrectIntegerGoals(VariationId, _statement);
                   
                    // Collects indexes of shown, empty integer goals whose NumberGoals() is 2,
                    // which are the only goals that help fills.
                    List<int> goalsToFill = new List<int>();
                    for (int i = 0; i < activityPanel.IntegerGoals.Length; i++)
                    {
                        bool correctNumber = activityPanel.IntegerGoals[i].NumberGoals() == 2;
                        bool emptyGoal = activityPanel.IntegerGoals[i].IsEmpty();
                        bool shown = activityPanel.IntegerGoals[i].gameObject.activeSelf;

                        if (correctNumber && emptyGoal && shown)
                        {
                            goalsToFill.Add(i);
                        }
                    }

                    foreach (DraggCaseText dragNum in Balls)
                    {
                        int ballNumber = int.Parse(dragNum.Text.text);
                        CorrectionMode correction = activityPanel.Parameters.GetParameters(637, _statement).CorrectionMode;
                        bool shown = dragNum.gameObject.activeSelf;
                        bool notFilled = dragNum.CurrentGoalCase == null;
                        // Only even numbers are placed. The number 2 is skipped unless the mode is
                        // IsNotPrime, so for IsPrime the balls 4 and 2 give 4 placed and 2 left
                        // alone.
                        bool filterNumbers = ballNumber % 2 == 0;
                        bool isTwoAndExcluded = ballNumber == 2 && correction != CorrectionMode.IsNotPrime;

                        
                        if (shown && notFilled && filterNumbers && !isTwoAndExcluded)
                        {
                            // Stops once every eligible goal has received a ball, and leaves any
                            // other even balls in place.
                            if (goalsToFill.Count == 0)
                                break;

                            int random = goalsToFill[UnityEngine.Random.Range(0, goalsToFill.Count)];
                            // The sub-goal is index 0 when CorrectionMode casts to 0 (IsPrime) and
                            // index 1 otherwise. The ball and that sub-goal are both locked so the
                            // player cannot move the hint.
                            dragNum.SendToGoal(activityPanel.IntegerGoals[random].GetGoal((int) correction == 0 ? 0 : 1));
                            dragNum.IsLocked = true;
                            activityPanel.IntegerGoals[random].GetGoal((int) correction == 0 ? 0 : 1).IsGoalLocked = true;
                            goalsToFill.Remove(random);
                        }
                    }
                    break;
                }
            }
            // The help grid remains visible until ResetStatement hides it.
            Dependencies.Resources.A148HelpGrid.gameObject.SetActive(true);
            motorController.UnLockUI();
        }

        /// <summary>
        /// IsPrime has the value 0, which SetStatementText and Help use when they compare the cast
        /// mode with 0.
        /// </summary>
        public enum CorrectionMode
        {
            IsPrime,
            IsNotPrime,
        }

        public override void ResetStatement()
        {
            base.ResetStatement();
            Dependencies.Resources.A148HelpGrid.gameObject.SetActive(false);
        }

        /// <summary>
        /// Variation 637 uses a different text ID for each correction mode and passes the answer's
        /// digit count through TextTranslator.ValueToId as a text parameter. The other two
        /// variations use fixed text IDs.
        /// </summary>
        void SetStatementText()
        {
            switch (VariationId)
            {
                case 636:
                    string statementID636 = "S4894";
                    Dependencies.MotorController.SetStatementText(statementID636);
                    break;
                
                case 637:
                    string prime = (int) Dependencies.Resources.A148ActivityPanel.Parameters
                        .GetParameters(637, _statement).CorrectionMode == 0 ? "C341" : "C342";

                    int digits = Dependencies.Resources.A148ActivityPanel.Parameters.GetParameters(637, _statement)
                        .AnswerDigits.Length;
                    
                    Dependencies.MotorController.SetStatementText(prime, new [] {Core.TranslationModule.Components.TextTranslator.ValueToId(digits)});
                    break;
                
                case 638:

                    string statementID638 = "S4895";
                    Dependencies.MotorController.SetStatementText(statementID638);
                    break;
            }
        }

    }
}
