/*
 * Statement kind where each snake is judged by two numbers: the difference between its head and
 * tail indices (the weight) and its cell count. NewStatement only picks the text for targets
 * already stored on the statement; IsResultOK compares the drawn snakes with them; HelpAction
 * paints the stored help snakes step by step through A73Controller and the
 * NumericGridLayoutController singleton, then re-enables drawing.
 */
using System;
using System.Collections.Generic;
using Contents.Widgets.NumericGrid;
using UnityEngine;

[CreateAssetMenu(menuName = "A73Statements/SpecificDualStatement")]
public class SpecDual : A73BaseStatement
{
    public override void NewStatement(A73Controller a73Controller, A73Controller.PackInfos currentPack, ref A73Controller.Statement currentStatement) {
        string[] stringMark = {Core.TranslationModule.Components.TextTranslator.ValueToId(currentStatement.targetWeight), Core.TranslationModule.Components.TextTranslator.ValueToId(currentStatement.targetLength)};
        
        // Targets are not drawn here; snake counts other than 1 or 2 leave the text unchanged.
        if (currentStatement.numberOfSnakes == 1) {
            a73Controller.ChangeStatementText(a73Controller.Enunciats[8], stringMark);
        }
        else if (currentStatement.numberOfSnakes == 2) {
            a73Controller.ChangeStatementText(a73Controller.Enunciats[9], stringMark);
        }
    }

    public override bool IsResultOK(A73Controller.Statement statement, List<A73Controller.Snake> snakesOnScreen) {
        // A wrong snake count fails at once, whatever the snakes are.
        if (statement.numberOfSnakes == snakesOnScreen.Count) {
            Debug.Log("Correct Number of snakes");
            if (statement.statementType == A73Controller.StatementType.Equal) {
                Debug.Log("Same Length");
                bool result1 = true;
                // Every snake must match both targets; e.g. weight 5 and length 4 pass for tail 3,
                // head 8 with four cells.
                for (int i = 0; i < statement.numberOfSnakes; i++) {
                    if (ComputeHeadTailDifference(snakesOnScreen[i].tail, snakesOnScreen[i].head) != statement.targetWeight || snakesOnScreen[i].snakeCells.Count != statement.targetLength) {
                        result1 = false;
                    }
                }

                return result1;
            }
            else {
                Debug.Log("DiferentLength");
                // Only weights are compared for Diff; the first snake matching either weight sets
                // a flag, and a later snake with the other weight returns true.
                bool firstFound = false;
                bool secondFound = false;
                // E.g. weights 3 and 6: snakes of weight 6 then 3 set secondFound and then return
                // true; 3 then 3 never does and falls through to false.
                for (int i = 0; i < statement.numberOfSnakes; i++) {
                    // A snake matching neither weight before any match leaves both flags clear, so
                    // a later snake can still start the pair.
                    if (!firstFound && !secondFound) {
                        if (ComputeHeadTailDifference(snakesOnScreen[i].tail, snakesOnScreen[i].head) == statement.targetWeight) {
                            Debug.Log("Snake: "+i+"First Length");
                            firstFound = true;
                        }
                        else if (ComputeHeadTailDifference(snakesOnScreen[i].tail, snakesOnScreen[i].head) == statement.targetWeight2) {
                            Debug.Log("Snake: "+i+"Second Length");
                            secondFound = true;
                        }
                    }
                    else if (firstFound) {
                        if (ComputeHeadTailDifference(snakesOnScreen[i].tail, snakesOnScreen[i].head) == statement.targetWeight2) {
                            Debug.Log("Snake: "+i+"Second Length");
                            return true;
                        }
                    }
                    else if (secondFound) {
                        if (ComputeHeadTailDifference(snakesOnScreen[i].tail, snakesOnScreen[i].head) == statement.targetWeight) {
                            Debug.Log("Snake: "+i+"First Length");
                            return true;
                        }
                    }
                }
            }
        }
        
        return false;
    }

    public override void HelpAction(ref A73Controller.Statement statement, int currentStep) {
        A73Controller.Instance.ResetSnakesColorOnly();
        
        
        // The statement is passed by ref, so raising a one-snake statement to two makes a later
        // IsResultOK expect two snakes.
        if (currentStep == 1 && statement.numberOfSnakes == 1) {
            statement.numberOfSnakes++;
        }
        
        // Help snake 0 is repainted on every step, since its colours were just reset; its cells
        // are also flagged as help cells.
        for (int i = 0; i < statement.snakesHelp[0].snakeCells.Count; i++)
        {
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[0].snakeCells[i]].ChangeState(NumericGridCell.CellState.ForceSquare,null,A73Controller.Instance.HelpSnakeColor);
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[0].snakeCells[i]]._isHelpCell = true;
        }
        
        A73Controller.Instance.AddDrawnSnake(statement.snakesHelp[0]);

        // Coroutine 7 gets weight and length; 8 gets both pairs.
        if (statement.statementType == A73Controller.StatementType.Equal)
        {
            A73Controller.Instance.StartHelpCoroutine(7, new[] { Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetWeight), Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetLength) });
        }
        else
        {
            A73Controller.Instance.StartHelpCoroutine(8, new[] { Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetWeight), Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetLength), Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetWeight2), Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetLength2)});
        }

        // Step 2 shows the second target (the only one for Equal) and marks only the ends of help
        // snake 1; step 3 adds and paints all its cells. Both need snakesHelp to hold at least two
        // snakes.
        if (currentStep == 2)
        {
            if (statement.statementType == A73Controller.StatementType.Equal)
            {
                A73Controller.Instance.ChangeHelpText(A73Controller.Instance.HelpTexts[6], new[] { Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetWeight), Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetLength) });
            }
            else
            {
                A73Controller.Instance.ChangeHelpText(A73Controller.Instance.HelpTexts[6], new[] { Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetWeight2), Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetLength2)});
            }
            
            // Head and tail of help snake 1 are grid cell indices; they get the Incorrect state in
            // the highlight colour.
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].head].ChangeState(NumericGridCell.CellState.Incorrect,null,A73Controller.Instance.HighlightColor,false);
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].head]._isHelpMark = true;
            
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].tail].ChangeState(NumericGridCell.CellState.Incorrect,null,A73Controller.Instance.HighlightColor,false);
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].tail]._isHelpMark = true;
        }
        else if (currentStep == 3)
        {
            A73Controller.Instance.AddDrawnSnake(statement.snakesHelp[1]);
            for (int i = 0; i < statement.snakesHelp[1].snakeCells.Count; i++)
            {
                NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].snakeCells[i]].ChangeState(NumericGridCell.CellState.ForceSquare,null,A73Controller.Instance.HelpSnakeColor);
                NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].snakeCells[i]]._isHelpCell = true;
            }
        }
        
        // Drawing is re-enabled after every help step.
        NumericGridLayoutController.Instance.BlockedDrawing = false;
    }
}
