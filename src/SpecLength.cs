/*
 * Statement kind judged by snake cell count alone. NewStatement draws one target length, or two
 * different ones for Diff, stores them on the statement and picks the statement text; IsResultOK
 * checks the drawn snakes' lengths; HelpAction cuts the stored help snakes down to the targets and
 * paints them step by step. The help snakes' cell lists are cut in place, so later steps see the
 * shortened lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Contents.Widgets.NumericGrid;

[CreateAssetMenu(menuName = "A73Statements/SpecificLength")]
public class SpecLength : A73BaseStatement {
    public override void NewStatement(A73Controller a73Controller, A73Controller.PackInfos currentPack, ref A73Controller.Statement currentStatement) {
        // The +1 makes max reachable: min 3, max 7 yields 3 to 7.
        int targetLength = UnityEngine.Random.Range(currentPack.min, currentPack.max + 1);
        string[] stringMark = {Core.TranslationModule.Components.TextTranslator.ValueToId(targetLength)};
        
        currentStatement.targetLength = targetLength;
        
        Debug.Log(targetLength);
       
        if (currentStatement.statementType == A73Controller.StatementType.Diff) {
            // The second length comes from a73Controller.PackInfo, not currentPack, and is redrawn
            // until it differs, so that range must hold a value other than targetLength.
            int targetLength2 = UnityEngine.Random.Range(a73Controller.PackInfo.min,a73Controller.PackInfo.max+1);
            while (targetLength == targetLength2) {
                targetLength2 = UnityEngine.Random.Range(a73Controller.PackInfo.min,a73Controller.PackInfo.max+1);
            }
            // For Diff the text receives both lengths, first then second.
            stringMark = new[] { Core.TranslationModule.Components.TextTranslator.ValueToId(targetLength), Core.TranslationModule.Components.TextTranslator.ValueToId(targetLength2)};
            currentStatement.targetLength2 = targetLength2;
        }
        
        // The Diff two-snake check comes before the plain two-snake one, so Enunciats[2] serves
        // Equal only.
        if (currentStatement.numberOfSnakes == 1) {
            a73Controller.ChangeStatementText(a73Controller.Enunciats[1], stringMark);
        }
        else if (currentStatement.numberOfSnakes == 2 && currentStatement.statementType == A73Controller.StatementType.Diff) {
            a73Controller.ChangeStatementText(a73Controller.Enunciats[3], stringMark);
        }
        else if (currentStatement.numberOfSnakes == 2) {
            a73Controller.ChangeStatementText(a73Controller.Enunciats[2], stringMark);
        }

        // Runs last, so on the first statement Enunciats[0] replaces whichever text was set above.
        if (a73Controller.IsFirstStatement) {
            a73Controller.ChangeStatementText(a73Controller.Enunciats[0], stringMark);
        }
        
    }
    
    public override bool IsResultOK(A73Controller.Statement statement, List<A73Controller.Snake> snakesOnScreen) {
        if (statement.numberOfSnakes == snakesOnScreen.Count) {
            Debug.Log("Correct Number of snakes");
            if (statement.statementType == A73Controller.StatementType.Equal) {
                Debug.Log("Same Length");
                bool result1 = true;
                // Every snake needs exactly targetLength cells.
                for (int i = 0; i < statement.numberOfSnakes; i++) {
                    if (snakesOnScreen[i].snakeCells.Count != statement.targetLength) {
                        result1 = false;
                    }    
                }

                return result1;
            }
            else {
                Debug.Log("DiferentLength");
                bool firstFound = false;
                bool secondFound = false;
                // Same pairing as for weights: lengths 4 and 6 pass for snakes of 6 then 4, while
                // two snakes of 4 fail.
                for (int i = 0; i < statement.numberOfSnakes; i++) {
                    if (!firstFound && !secondFound) {
                        if (snakesOnScreen[i].snakeCells.Count == statement.targetLength) {
                            Debug.Log("Snake: "+i+"First Length");
                            firstFound = true;
                        }
                        else if (snakesOnScreen[i].snakeCells.Count == statement.targetLength2) {
                            Debug.Log("Snake: "+i+"Second Length");
                            secondFound = true;
                        }
                    }
                    else if (firstFound) {
                        if (snakesOnScreen[i].snakeCells.Count == statement.targetLength2) {
                            Debug.Log("Snake: "+i+"Second Length");
                            return true;
                        }
                    }
                    else if (secondFound) {
                        if (snakesOnScreen[i].snakeCells.Count == statement.targetLength) {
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
        
        // Help snake 0 must hold at least targetLength cells; its head moves to index targetLength
        // - 1, e.g. the fifth of eight cells for length 5.
        statement.snakesHelp[0].head = statement.snakesHelp[0].snakeCells[statement.targetLength-1];
        
        // Raising numberOfSnakes through the ref parameter makes a one-snake statement expect two
        // snakes from then on.
        if (currentStep == 1 && statement.numberOfSnakes == 1) {
            statement.numberOfSnakes++;
        }
        
        // Only the first targetLength cells are painted, before the rest are cut.
        for (int i = 0; i < statement.targetLength; i++)
        {
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[0].snakeCells[i]].ChangeState(NumericGridCell.CellState.ForceSquare,null,A73Controller.Instance.HelpSnakeColor);
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[0].snakeCells[i]]._isHelpCell = true;
        }

        // Removes from the end so indices stay valid: eight cells and length 5 remove indices 7,
        // 6, 5. On later steps the list already has targetLength cells, so this loop and the head
        // update change nothing.
        for (int i = statement.snakesHelp[0].snakeCells.Count - 1; i >= statement.targetLength; i--)
        {
            statement.snakesHelp[0].snakeCells.RemoveAt(i);
        }
        
        A73Controller.Instance.AddDrawnSnake(statement.snakesHelp[0]);

        // Coroutine 1 gets one length, 2 gets both.
        if (statement.statementType == A73Controller.StatementType.Equal)
        {
            A73Controller.Instance.StartHelpCoroutine(1, new []{ Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetLength) });
        }
        else
        {
            A73Controller.Instance.StartHelpCoroutine(2, new[] { Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetLength), Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetLength2) });
        }

        if (currentStep == 2)
        {
            if (statement.statementType == A73Controller.StatementType.Equal)
            {
                // Same cut as for help snake 0, to targetLength for Equal or to targetLength2 for
                // Diff.
                statement.snakesHelp[1].head = statement.snakesHelp[1].snakeCells[statement.targetLength-1];
                
                for (int i = statement.snakesHelp[1].snakeCells.Count - 1; i > statement.targetLength-1; i--)
                {
                    statement.snakesHelp[1].snakeCells.RemoveAt(i);
                }
                
                A73Controller.Instance.ChangeHelpText(A73Controller.Instance.HelpTexts[0], new []{ Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetLength) });
            }
            else
            {
                statement.snakesHelp[1].head = statement.snakesHelp[1].snakeCells[statement.targetLength2-1];
                
                for (int i = statement.snakesHelp[1].snakeCells.Count - 1; i > statement.targetLength2-1; i--)
                {
                    statement.snakesHelp[1].snakeCells.RemoveAt(i);
                }
                
                A73Controller.Instance.ChangeHelpText(A73Controller.Instance.HelpTexts[0], new[] { Core.TranslationModule.Components.TextTranslator.ValueToId(statement.targetLength2) });
            }
            
            // Marks only the ends of the cut help snake 1; its tail is left as stored.
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].head].ChangeState(NumericGridCell.CellState.Incorrect,null,A73Controller.Instance.HighlightColor,false);
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].head]._isHelpMark = true;
            
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].tail].ChangeState(NumericGridCell.CellState.Incorrect,null,A73Controller.Instance.HighlightColor,false);
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].tail]._isHelpMark = true;
        }
        else if (currentStep == 3)
        {
            // Draws help snake 1 at the length step 2 left it, if step 2 ran on this statement,
            // since snakeCells was cut in place.
            A73Controller.Instance.AddDrawnSnake(statement.snakesHelp[1]);
            for (int i = 0; i < statement.snakesHelp[1].snakeCells.Count; i++)
            {
                NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].snakeCells[i]].ChangeState(NumericGridCell.CellState.ForceSquare,null,A73Controller.Instance.HelpSnakeColor);
                NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].snakeCells[i]]._isHelpCell = true;
            }
        }
        
        NumericGridLayoutController.Instance.BlockedDrawing = false;
    }
}
