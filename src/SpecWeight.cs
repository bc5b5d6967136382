/*
 * Defines a statement asset, creatable from the editor's Create menu, that asks for one or two
 * snakes with given ComputeHeadTailDifference values. The values come from targetWeight and, in
 * the Diff form, targetWeight2. NewStatement picks a prompt from the controller's Enunciats by
 * snake count and statementType. IsResultOK checks the drawn snakes against the target values.
 * HelpAction draws the first help snake at every step and adds the second snake's marks or body at
 * later steps, changing numberOfSnakes in the caller's statement on the way.
 */
using Contents.Widgets.NumericGrid;
using System.Collections.Generic;
using UnityEngine;
using static A73Controller;

[CreateAssetMenuAttribute(menuName = "A73Statements/SpecificWeight")]
public class SpecWeight : A73BaseStatement
{
    /// <summary>
    /// The default argument list holds only targetWeight; the Diff branch replaces it with both
    /// weights. Prompt choice: one snake uses Enunciats[5]; two snakes with Diff use Enunciats[7];
    /// any other two-snake form uses Enunciats[6]. Any other count sets no prompt here.
    /// </summary>
    public override void NewStatement(A73Controller a73Controller, PackInfos currentPack, ref Statement currentStatement)
    {
        var displaystr = new string[] { Core.TranslationModule.Components.TextTranslator.ValueToId(currentStatement.targetWeight) };

        if (currentStatement.numberOfSnakes == 1)
        {
            a73Controller.ChangeStatementText(a73Controller.Enunciats[5], displaystr);
        }
        else if (currentStatement.numberOfSnakes == 2 && currentStatement.statementType == StatementType.Diff)
        {
            displaystr = new string[] { Core.TranslationModule.Components.TextTranslator.ValueToId(currentStatement.targetWeight), Core.TranslationModule.Components.TextTranslator.ValueToId(currentStatement.targetWeight2) };
            a73Controller.ChangeStatementText(a73Controller.Enunciats[7], displaystr);
        }
        else if (currentStatement.numberOfSnakes == 2)
        {
            a73Controller.ChangeStatementText(a73Controller.Enunciats[6], displaystr);
        }

        // Runs last, so on the first statement Enunciats[4] replaces the prompt chosen above. It
        // receives the same displaystr, which holds two strings when the Diff branch ran.
        if(a73Controller.IsFirstStatement)
        {
            a73Controller.ChangeStatementText(a73Controller.Enunciats[4], displaystr);
        }
    }

    /// <summary>
    /// Nothing is accepted unless exactly numberOfSnakes snakes are on screen.
    /// </summary>
    public override bool IsResultOK(Statement statement, List<Snake> snakesOnScreen)
    {
        if (statement.numberOfSnakes == snakesOnScreen.Count)
        {
            Debug.Log("Correct Number of snakes");

            // Equal form: every one of the first numberOfSnakes snakes must have value
            // targetWeight. The loop does not stop at the first mismatch. With numberOfSnakes 0
            // and no snakes, it returns true.
            if (statement.statementType == StatementType.Equal)
            {
                Debug.Log("Same Length");
                bool result = true;
                for (int i = 0; i < statement.numberOfSnakes; i++)
                {
                    if (ComputeHeadTailDifference(snakesOnScreen[i].tail, snakesOnScreen[i].head) != statement.targetWeight)
                    {
                        result = false;
                    }
                }
                return result;
            }
            else
            {
                // Diff form: looks for one snake matching targetWeight and another matching
                // targetWeight2, in either order. Once one target is found, later snakes are
                // tested only against the other. Trace with values {5, 3}, targetWeight 3 and
                // targetWeight2 5: snake 0 matches the second target; snake 1 matches the first,
                // so the result is true. If both targets are equal, the first snake counts as the
                // first target. A single snake can never satisfy this form.
                Debug.Log("DiferentLength");
                bool isFirstMet = false;
                bool isSecondMet = false;
                for (int i = 0; i < statement.numberOfSnakes; i++)
                {
                    if(isFirstMet == false && isSecondMet == false)
                    {
                        if (ComputeHeadTailDifference(snakesOnScreen[i].tail, snakesOnScreen[i].head) == statement.targetWeight)
                        {
                            Debug.Log("Snake: " + i + "First Length");
                            isFirstMet = true;
                        }
                        else if(ComputeHeadTailDifference(snakesOnScreen[i].tail, snakesOnScreen[i].head) == statement.targetWeight2)
                        {
                            Debug.Log("Snake: " + i + "Second Length");
                            isSecondMet = true;
                        }
                    }
                    else if(isFirstMet == true)
                    {
                        if (ComputeHeadTailDifference(snakesOnScreen[i].tail, snakesOnScreen[i].head) == statement.targetWeight2)
                        {
                            Debug.Log("Snake: " + i + "Second Length");
                            return true;
                        }
                    }
                    else if(isSecondMet == true)
                    {
                        if (ComputeHeadTailDifference(snakesOnScreen[i].tail, snakesOnScreen[i].head) == statement.targetWeight)
                        {
                            Debug.Log("Snake: " + i + "First Length");
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Every step clears snake colours, paints snakesHelp[0] as ForceSquare help cells, registers
    /// it with AddDrawnSnake, and starts help coroutine 4 (Equal) or 5 (otherwise) with the target
    /// weights.
    /// </summary>
    public override void HelpAction(ref Statement statement, int currentStep)
    {
        A73Controller.Instance.ResetSnakesColorOnly();


        // Because statement is passed by ref, this raises the caller's numberOfSnakes from 1 to 2
        // on step 1. IsResultOK will then demand two snakes on screen.
        if(currentStep == 1 && statement.numberOfSnakes == 1)
        {
            statement.numberOfSnakes++;
        }
        for (int i = 0; i < statement.snakesHelp[0].snakeCells.Count; i++)
        {
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[0].snakeCells[i]].ChangeState(NumericGridCell.CellState.ForceSquare, null, A73Controller.Instance.HelpSnakeColor, true);
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[0].snakeCells[i]]._isHelpCell = true;
        }
        A73Controller.Instance.AddDrawnSnake(statement.snakesHelp[0]);

        if (statement.statementType == StatementType.Equal)
        {
            A73Controller.Instance.StartHelpCoroutine(4, new string[1] { Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetWeight) });
        }
        else
        {
            A73Controller.Instance.StartHelpCoroutine(5, new string[2] { Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetWeight), Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetWeight2) });
        }

        // Steps 2 and 3 read snakesHelp[1], so the statement needs at least two help snakes. Step
        // 2 shows HelpTexts[3] with the weight the second snake should reach and marks that
        // snake's head and tail.
        if (currentStep == 2)
        {
            if (statement.statementType == StatementType.Equal)
            {
                A73Controller.Instance.ChangeHelpText(A73Controller.Instance.HelpTexts[3], new string[1] { Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetWeight) });
            }
            else
            {
                A73Controller.Instance.ChangeHelpText(A73Controller.Instance.HelpTexts[3], new string[1] { Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetWeight2) });
            }
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].head].ChangeState(NumericGridCell.CellState.Incorrect, null, A73Controller.Instance.HighlightColor);
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].head]._isHelpMark = true;
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].tail].ChangeState(NumericGridCell.CellState.Incorrect, null, A73Controller.Instance.HighlightColor);
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].tail]._isHelpMark = true;
        }
        else if (currentStep == 3)
        {
            A73Controller.Instance.AddDrawnSnake(statement.snakesHelp[1]);
            for (int i = 0; i < statement.snakesHelp[1].snakeCells.Count; i++)
            {
                NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].snakeCells[i]].ChangeState(NumericGridCell.CellState.ForceSquare, null, A73Controller.Instance.HelpSnakeColor, true);
                NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].snakeCells[i]]._isHelpCell = true;
            }
        }
        // Reached on every step, so drawing is unblocked when HelpAction returns.
        NumericGridLayoutController.Instance.BlockedDrawing = false;
    }
}
