/*
 * Defines a statement asset, creatable from the editor's Create menu, asking for two snakes of
 * targetLength cells that share the same ComputeHeadTailDifference value. NewStatement shows the
 * prompt, IsResultOK compares the first two drawn snakes, and HelpAction builds the answer in
 * steps. Every help step starts by showing snakesHelp[0] and texts[0]; later steps add the second
 * snake's ends and then its body.
 */
using Contents.Widgets.NumericGrid;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static A73Controller;

[CreateAssetMenuAttribute(menuName = "A73Statements/TwoSnakesSameWeightSpecificLength")]
public class TwoSnakesSpecLenSameWei : A73BaseStatement
{
    /// <summary>
    /// Each entry of parameters goes through ValueToId and is passed with currentStatement.text.
    /// With no parameters, the text is passed alone.
    /// </summary>
    public override void NewStatement(A73Controller a73Controller, PackInfos currentPack, ref Statement currentStatement)
    {
        if (currentStatement.parameters.Length != 0)
        {
            var displaystr = new string[currentStatement.parameters.Length];
            for (int i = 0; i < displaystr.Length; i++)
            {
                displaystr[i] = Core.TranslationModule.Components.TextTranslator.ValueToId(currentStatement.parameters[i]);
            }
            A73Controller.Instance.ChangeStatementText(currentStatement.text, displaystr);
        }
        else
        {
            A73Controller.Instance.ChangeStatementText(currentStatement.text);
        }
    }

    /// <summary>
    /// Needs the snake count to equal numberOfSnakes, and reads snakesOnScreen[0] and [1]. Both
    /// must have the same cell count, equal to targetLength, and equal tail/head values. Example:
    /// two 4-cell snakes with targetLength 4 and values 6 and 6 give true; values 6 and 8 give
    /// false.
    /// </summary>
    public override bool IsResultOK(Statement statement, List<Snake> snakesOnScreen)
    {
        if (statement.numberOfSnakes == snakesOnScreen.Count)
        {
            if (snakesOnScreen[0].snakeCells.Count == snakesOnScreen[1].snakeCells.Count)
            {
                if(snakesOnScreen[0].snakeCells.Count == statement.targetLength)
                {
                    if(ComputeHeadTailDifference(snakesOnScreen[0].tail, snakesOnScreen[0].head) == ComputeHeadTailDifference(snakesOnScreen[1].tail, snakesOnScreen[1].head))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public override void HelpAction(ref Statement statement, int currentStep)
    {
        A73Controller.Instance.ResetSnakesColorOnly();

        // These cells are painted on every step but not flagged _isHelpCell, unlike the second
        // snake's cells at step 3.
        for (int i = 0; i < statement.snakesHelp[0].snakeCells.Count; i++)
        {
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[0].snakeCells[i]].ChangeState(NumericGridCell.CellState.ForceSquare, null, A73Controller.Instance.HelpSnakeColor, true);
        }
        A73Controller.Instance.AddDrawnSnake(statement.snakesHelp[0]);

        // Shown on every step; at step 2 it is replaced by texts[1] below.
        A73Controller.Instance.ChangeHelpText(statement.helpParams.texts[0], null);

        // Marks the head and tail of snakesHelp[1] in HighlightColor and flags both _isHelpMark.
        if (currentStep == 2)
        {
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].head].ChangeState(NumericGridCell.CellState.Incorrect, null, A73Controller.Instance.HighlightColor);
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].head]._isHelpMark = true;
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].tail].ChangeState(NumericGridCell.CellState.Incorrect, null, A73Controller.Instance.HighlightColor);
            NumericGridLayoutController.Instance.GridCells[statement.snakesHelp[1].tail]._isHelpMark = true;

            A73Controller.Instance.ChangeHelpText(statement.helpParams.texts[1], null);
        }
        else if (currentStep == 3)
        {
            // Registers snakesHelp[1], then paints its cells as flagged help squares. From step 2
            // on, snakesHelp needs at least two entries.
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
