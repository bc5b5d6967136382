/*
 * Gives help and an automatic answer for the closing questions panel, whose questions ask for the
 * total distributed elements, the remainder or the elements per robot. Help starts a coroutine
 * that locks the UI and walks the panels one wait interval apart. Correct answers are filled in
 * and locked. Wrong ones turn red, and once their input field is selected they are cleared and the
 * parts of the operation that lead to the answer are highlighted. Solve fills every panel, then
 * waits before unlocking and calling back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.AppletControllers.DistributionDivision
{
    public class A70DivisionQuestionsHelpState : A70HelpStateHandler
    {
        /// <summary>
        /// Number of remainder entries in the written operation; it bounds the stride over them in
        /// the total-subtracted hint.
        /// </summary>
        private int TotalRemaindersInOperation => HelpController.ActivityController.Operation.Remainders.Count;
        
        public A70DivisionQuestionsHelpState(A70HelpController helpController) : base(helpController) { }

        public override void Solve(UnityAction onSolveCallback)
        {
            HelpController.ActivityController.MetricsHandler.TriggerAction(A70Metric.MetricAction.FailedDivisionQuestion);
            HelpController.ActivityController.LockUI();
            foreach (var panel in HelpController.ActivityController.QuestionsPanel.Panels)
            {
                panel.Solve();
            }
            // The wait lets the filled answers be seen before the UI unlocks and the callback
            // fires.
            HelpController.ActivityController.StartCoroutine(WaitForCallback(onSolveCallback));
        }

        public override void Help()
        {
            HelpController.ActivityController.StartCoroutine(HelpMethodsQueue());
        }

        private IEnumerator WaitForCallback(UnityAction onSolveCallback)
        {
            // Reuses the controller's shared two-second WaitForSeconds.
            yield return HelpController.HelpWaitTime;
            
            HelpController.ActivityController.UnLockUI();
            onSolveCallback?.Invoke();
        }

        private IEnumerator HelpMethodsQueue()
        {
            HelpController.ActivityController.LockUI();

            var panels = HelpController.ActivityController.QuestionsPanel.Panels;

            foreach (var panel in panels)
            {
                // Correct answers are filled and locked, so the pupil only revisits the wrong
                // ones.
                if (panel.IsResultCorrect)
                {
                    panel.Solve();
                    panel.Lock();
                }
                else
                {
                    // One error metric is sent for each wrong panel in this pass.
                    HelpController.ActivityController.MetricsHandler.TriggerAction(A70Metric.MetricAction.ErrorInDivisionQuestion);
                    panel.ColorText(Color.red);
                    // The hint is deferred until the pupil selects the wrong field.
                    panel.SubscribeToInputFieldOnSelect(gameObject =>
                    {
                        HelpQuestion(panel);
                    });
                }
                // Spacing the panels by the wait makes the feedback appear one panel after
                // another; the UI unlocks only after the last panel.
                yield return HelpController.HelpWaitTime;
            }
            HelpController.ActivityController.UnLockUI();
        }

        private void HelpQuestion(A70Question panel)
        {
            // Clears the wrong answer before the hint is shown.
            panel.ClearText();
            
            switch (panel.QuestionType)
            {
                case A70QuestionsPanel.QuestionType.TotalDistributedElements:
                    CreateRandomTotalDistributedElementsHelp();
                    break;
                case A70QuestionsPanel.QuestionType.Remainder:
                    HelpController.ActivityController.Operation.LastRemainder.TriggerFeedback();
                    break;
                case A70QuestionsPanel.QuestionType.ElementsPerRobot:
                    HelpController.ActivityController.Operation.LastCoefficient.TriggerFeedback();
                    break;
                // Any other question type only has its text cleared.
                default:
                    return;
            }
        }

        /// <summary>
        /// Members must stay numbered from zero without gaps, because the random pick casts an
        /// index in that range to this enum.
        /// </summary>
        private enum TotalDistributedElementsHelpType
        {
            DividendAndRemainder,
            TotalSubtracted,
            DivisorAndCoefficient
            // add more new types to the random scope below!
        }

        private void CreateRandomTotalDistributedElementsHelp()
        {
            // Random.Range with int arguments excludes the upper bound, so three names give an
            // index from 0 to 2 and each hint is equally likely.
            var helpType =
                (TotalDistributedElementsHelpType)UnityEngine.Random.Range(0,
                    Enum.GetNames(typeof(TotalDistributedElementsHelpType)).Length);

            switch (helpType)
            {
                case TotalDistributedElementsHelpType.DividendAndRemainder:
                    HelpController.ActivityController.TriggerHelpText("S4827");
                    HelpController.ActivityController.Operation.Dividend.TriggerFeedback();
                    HelpController.ActivityController.Operation.LastRemainder.TriggerFeedback();
                    break;
                case TotalDistributedElementsHelpType.TotalSubtracted:
                    HelpController.ActivityController.TriggerHelpText("S4826");
                    // Stepping by two highlights every other remainder entry from index 0; with
                    // five entries it flashes indexes 0, 2 and 4.
                    for (int i = 0; i < TotalRemaindersInOperation; i+=2)
                    {
                        HelpController.ActivityController.Operation.Remainders[i].TriggerFeedback();
                    }
                    break;
                case TotalDistributedElementsHelpType.DivisorAndCoefficient:
                    // The divisor and the last coefficient become text parameters of the hint, and
                    // both are then flashed.
                    HelpController.ActivityController.TriggerHelpText("C326", new []
                    {
                        TextTranslator.ValueToId(HelpController.ActivityController.Operation.Divisor.Text, true),
                        TextTranslator.ValueToId(HelpController.ActivityController.Operation.LastCoefficient.InputField.Text, true)
                    });
                    HelpController.ActivityController.Operation.Divisor.TriggerFeedback();
                    HelpController.ActivityController.Operation.LastCoefficient.TriggerFeedback();
                    break;
            }
        }
    }
}
