/*
 * Defines a statement asset, creatable from the editor's Create menu, whose goal is one snake with
 * exactly targetLength cells and an even ComputeHeadTailDifference(tail, head) value. The
 * controller calls NewStatement to show the prompt, IsResultOK to judge the drawn snakes, and
 * HelpAction once per help step. Every call acts through the shared A73Controller.Instance and
 * NumericGridLayoutController.Instance objects. The private helpers repaint grid cells by index
 * and register help snakes with the controller.
 */
using System.Collections.Generic;
using UnityEngine;
using Contents.Widgets.NumericGrid;
using static A73Controller;

[CreateAssetMenu(menuName = "A73Statements/SpecificLengthEvenWeigth")]
public class SpecLengthEvenWeigth : A73BaseStatement
{
    /// <summary>
    /// Each entry of parameters is converted with ValueToId and the resulting array is passed with
    /// currentStatement.text. For example, parameters {4} give a one-element array. With no
    /// parameters, the text is passed alone.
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
    /// Passes only when the number of drawn snakes equals numberOfSnakes, snakesOnScreen[0] has
    /// exactly targetLength cells, and its tail/head value is even. Only the first snake is
    /// inspected, whatever the count. Example: 4 cells with targetLength 4 and a value of 6 gives 6
    /// % 2 == 0, so true; -4 also passes because -4 % 2 is 0.
    /// </summary>
    public override bool IsResultOK(Statement statement, List<Snake> snakesOnScreen)
    {
        if (statement.numberOfSnakes == snakesOnScreen.Count)
        {
            if (snakesOnScreen[0].snakeCells.Count == statement.targetLength)
            {
                if (ComputeHeadTailDifference(snakesOnScreen[0].tail, snakesOnScreen[0].head) % 2 == 0)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Runs one step of the help sequence chosen by helpType. Step 1 shows texts[0], and the
    /// highlight variant also blinks helpParams.highlightCells. Step 2 marks the tail and head of
    /// snakesHelp[0]. Step 3 draws that snake in full. Each step first clears snake colours. Steps
    /// outside 1 to 3 and help types with no case draw nothing.
    /// </summary>
    public override void HelpAction(ref Statement statement, int currentStep)
    {
        switch (statement.helpType)
        {
            case A73Controller.HelpType.Text_TailHead_Result:
                if (currentStep == 1)
                {
                    A73Controller.Instance.ResetSnakesColorOnly();
                    DisplayNewText(statement.helpParams.texts[0]);
                    NumericGridLayoutController.Instance.BlockedDrawing = false;
                }
                else if (currentStep == 2)
                {
                    A73Controller.Instance.ResetSnakesColorOnly();
                    HighlightTailHeadCells(statement.snakesHelp[0]);
                }
                else if (currentStep == 3)
                {
                    A73Controller.Instance.ResetSnakesColorOnly();
                    DrawSnake(statement.snakesHelp[0].snakeCells);
                    NumericGridLayoutController.Instance.BlockedDrawing = false;
                }
                break;

            case A73Controller.HelpType.TextPlusHighlight_TailHead_Result:
                if (currentStep == 1)
                {
                    A73Controller.Instance.ResetSnakesColorOnly();
                    DisplayNewText(statement.helpParams.texts[0]);
                    HighlightCellsBlink(statement.helpParams.highlightCells);
                }
                else if (currentStep == 2)
                {
                    A73Controller.Instance.ResetSnakesColorOnly();
                    HighlightTailHeadCells(statement.snakesHelp[0]);
                    NumericGridLayoutController.Instance.BlockedDrawing = false;
                }
                else if (currentStep == 3)
                {
                    A73Controller.Instance.ResetSnakesColorOnly();
                    DrawSnake(statement.snakesHelp[0].snakeCells);
                    NumericGridLayoutController.Instance.BlockedDrawing = false;
                }
                break;
            // Nothing is shown for this help type; only the unblocking after the switch runs.
            case A73Controller.HelpType.CustomHelp_Weigth8Length4:
                break;
        }

        // Runs after every case and step, so drawing is unblocked when HelpAction returns. This
        // includes step 2 of the first case, which does not set the flag itself.
        NumericGridLayoutController.Instance.BlockedDrawing = false;
    }

    private void DisplayNewText(string textToDisplay)
    {
        A73Controller.Instance.ChangeHelpText(textToDisplay, null);
    }

    private void HighlightCellsBlink(List<int> highlightCells)
    {
        A73Controller.Instance.StartHighlightCells(highlightCells);
    }

    /// <summary>
    /// Puts both end cells into the Incorrect state in HighlightColor and sets _isHelpMark on each.
    /// If tail and head are the same index, that cell is simply set twice.
    /// </summary>
    private void HighlightTailHeadCells(Snake snake)
    {
        NumericGridLayoutController.Instance.GridCells[snake.tail].ChangeState(NumericGridCell.CellState.Incorrect, null, A73Controller.Instance.HighlightColor);
        NumericGridLayoutController.Instance.GridCells[snake.tail]._isHelpMark = true;
        NumericGridLayoutController.Instance.GridCells[snake.head].ChangeState(NumericGridCell.CellState.Incorrect, null, A73Controller.Instance.HighlightColor);
        NumericGridLayoutController.Instance.GridCells[snake.head]._isHelpMark = true;
    }

    private void TriggerAudio(AudioClip audio)
    {
        A73Controller.Instance.ChangeAudioVoice(audio);
    }

    /// <summary>
    /// Registers the cells as a new snake with the controller, then paints each listed grid index
    /// as ForceSquare in HelpSnakeColor and sets _isHelpCell. Every index must exist in GridCells.
    /// </summary>
    private void DrawSnake(List<int> snakeCells)
    {
        A73Controller.Instance.CreateNewSnake(snakeCells);
        for (int i = 0; i < snakeCells.Count; i++)
        {
            NumericGridLayoutController.Instance.GridCells[snakeCells[i]].ChangeState(NumericGridCell.CellState.ForceSquare, null, A73Controller.Instance.HelpSnakeColor, true);
            NumericGridLayoutController.Instance.GridCells[snakeCells[i]]._isHelpCell = true;
        }
    }
}
