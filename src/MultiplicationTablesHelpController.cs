/*
 * Chooses which translated help message to show for a multiplication problem, based on the
 * activity and on how many times help has been asked for since the last reset.
 * GetHelpTextIdComposition dispatches to one helper per activity. Each helper increments the
 * shared CurrentStep and picks a text id plus parameters converted by TextTranslator.ValueToId.
 * Early steps give general hints and later steps give tricks tied to the digit.
 * GetPreviousNumberResult and GetItsDoubleText build the common hint forms, and
 * HelpTextComposition carries the chosen id and parameters back to the caller along with a flag
 * saying whether any help applies.
 */
using System;
using Core.TranslationModule.Components;
using UnityEngine;

public class MultiplicationTablesHelpController
{
    public enum ActivityType
    {
        A63 = 0,
        Motor1A = 1,
        Motor1B = 2,
        Motor2 = 3,
        Motor5 = 4,
        Motor6 = 5,
    }

    /// <summary>
    /// Counts help requests. Every helper increments it before choosing, so the first request sees
    /// 1. Only the constructor and Reset set it back to zero, and the same count is used whichever
    /// activity is passed.
    /// </summary>
    public int CurrentStep { get; set; }

    public MultiplicationTablesHelpController()
    {
        CurrentStep = 0;
    }

    /// <summary>
    /// Restarts the sequence, so the next request is treated as the first.
    /// </summary>
    public void Reset()
    {
        CurrentStep = 0;
    }

    /// <summary>
    /// Returns true with helpText set when help applies, otherwise false with helpText null. Each
    /// call that reaches a helper advances CurrentStep, even when no help results. An activity
    /// value that matches no case leaves both at their defaults and does not advance the step.
    /// </summary>
    public bool GetHelpTextIdComposition(float operandA, float operandB, out HelpTextComposition helpText, ActivityType activity = ActivityType.A63)
    {
        var shouldShowhelp = false;
        helpText = null;

        // Motor1A and Motor2 both use HelpMotor2, while Motor1B uses HelpMotor1.
        switch (activity)
        {
            case ActivityType.A63:
                (shouldShowhelp, helpText) = HelpA63(operandA, operandB, helpText);
                break;
            case ActivityType.Motor1B:
                (shouldShowhelp, helpText) = HelpMotor1(operandA, operandB, helpText);
                break;
            case ActivityType.Motor1A:
            case ActivityType.Motor2:
                (shouldShowhelp, helpText) = HelpMotor2(operandA, operandB, helpText);
                break;
            case ActivityType.Motor5:
                (shouldShowhelp, helpText) = HelpMotor5(operandA, operandB, helpText);
                break;
            case ActivityType.Motor6:
                (shouldShowhelp, helpText) = HelpMotor6(operandA, operandB, helpText);
                break;
        }



        return shouldShowhelp;
    }

    /// <summary>
    /// Gives help on the first three requests at most; from the fourth on it returns false with
    /// null text.
    /// </summary>
    private (bool, HelpTextComposition) HelpA63(float operandA, float operandB, HelpTextComposition helpText)
    {

        var shouldShowhelp = false;

        helpText = null;

        // Incremented before the checks, so a request that yields no help still uses up a step.
        CurrentStep++;

        if (CurrentStep == 1)
        {

            shouldShowhelp = true;
            // Random.Range with int bounds excludes the upper bound, so 0 and 1 are equally likely
            // and the two operands swap order half the time.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                helpText = new HelpTextComposition("C105",
                    new string[]{TextTranslator.ValueToId(operandA.ToString(), true), TextTranslator.ValueToId(operandB.ToString(), true)});
            }
            else
            {
                helpText = new HelpTextComposition("C105",
                    new string[] { TextTranslator.ValueToId(operandB.ToString(), true), TextTranslator.ValueToId(operandA.ToString(), true) });
            }
        }
        else if (CurrentStep == 2)
        {
            // Step two helps only when neither operand is a number above 10 that is not a multiple
            // of 10. For 12 x 3 the check fails and no help is given; for 20 x 3 it passes.
            if (((operandA > 10 && operandA % 10 != 0) || (operandB > 10 && operandB % 10 != 0)) == false)
            {
                // Round operands lose their trailing zeros, so 20 x 3 gives the parameters 2 and
                // 3.
                if (operandA % 10 == 0 || operandB % 10 == 0)
                {
                    shouldShowhelp = true;
                    int operandAValue = RemoveZeros(operandA);
                    int operandBValue = RemoveZeros(operandB);
                    helpText = new HelpTextComposition("C106",
                        new string[] {TextTranslator.ValueToId(operandAValue.ToString(), true), TextTranslator.ValueToId(
                            operandBValue.ToString(), true)});
                }
                else
                {
                    // Tricks keyed on the second operand. A value outside 2 to 9, such as 1,
                    // matches no case and leaves shouldShowhelp false.
                    switch (operandB)
                    {
                        // For 2 and 5 the hint builds on the previous multiple: 6 x 5 gives the
                        // parameters 5, 5 and 25.
                        case 2f:
                            shouldShowhelp = true;
                            helpText = GetPreviousNumberResult(operandA, operandB);
                            break;
                        case 3f:
                            shouldShowhelp = true;
                            helpText = new HelpTextComposition("C108",
                                new string[]
                                {TextTranslator.ValueToId(operandA.ToString(), true), TextTranslator.ValueToId("2", true),
                                    TextTranslator.ValueToId(operandA.ToString(), true)});
                            break;
                        // For 4, 6 and 8 the hint uses half the second operand: 6 x 8 gives 6, 8,
                        // 6 and 4.
                        case 4f:
                            shouldShowhelp = true;
                            helpText = GetItsDoubleText(operandA, operandB);
                            break;
                        case 5f:
                            shouldShowhelp = true;
                            helpText = GetPreviousNumberResult(operandA, operandB);
                            break;
                        case 6f:
                            shouldShowhelp = true;
                            helpText = GetItsDoubleText(operandA, operandB);
                            break;
                        case 7f:
                            shouldShowhelp = true;
                            // 7 x 7 gets its own text built around 5 and 2. Any other first
                            // operand uses C106 with the operands in B, A order.
                            if (operandA == 7f)
                            {
                                helpText = new HelpTextComposition("C111", new string[]
                                {
                                    TextTranslator.ValueToId(operandA.ToString(), true), TextTranslator.ValueToId("5", true),
                                    TextTranslator.ValueToId(operandA.ToString(), true), TextTranslator.ValueToId("2", true),
                                });
                            }
                            else
                            {
                                helpText = new HelpTextComposition("C106",
                                    new string[]
                                    {TextTranslator.ValueToId(operandB.ToString(), true), TextTranslator.ValueToId(operandA.ToString(), true)});
                            }

                            break;
                        case 8f:
                            shouldShowhelp = true;
                            helpText = GetItsDoubleText(operandA, operandB);
                            break;
                        case 9f:
                            shouldShowhelp = true;
                            // Passes the first operand three times.
                            helpText = new HelpTextComposition("C110",
                                new string[]
                                {
                                    TextTranslator.ValueToId(operandA.ToString(), true), TextTranslator.ValueToId(operandA.ToString(), true),
                                    TextTranslator.ValueToId(operandA.ToString(), true)
                                });
                            break;
                    }
                }
            }
        }
        else if (CurrentStep == 3)
        {
            // Step three falls back to the previous-multiple hint for these second operands. A
            // second operand of 2 or 5, or any other value, gives no help here.
            switch (operandB)
            {
                case 3f:
                    shouldShowhelp = true;
                    helpText = GetPreviousNumberResult(operandA, operandB);
                    break;
                case 4f:
                    shouldShowhelp = true;
                    helpText = GetPreviousNumberResult(operandA, operandB);
                    break;
                case 6f:
                    shouldShowhelp = true;
                    helpText = GetPreviousNumberResult(operandA, operandB);
                    break;
                case 7f:
                    shouldShowhelp = true;
                    helpText = GetPreviousNumberResult(operandA, operandB);
                    break;
                case 8f:
                    shouldShowhelp = true;
                    helpText = GetPreviousNumberResult(operandA, operandB);
                    break;
                case 9f:
                    shouldShowhelp = true;
                    helpText = GetPreviousNumberResult(operandA, operandB);
                    break;
            }
        }

        return (shouldShowhelp, helpText);
    }

    /// <summary>
    /// Truncates to an integer, then strips trailing zeros: 300 gives 3 and 7.9 gives 7. The
    /// nonzero check stops the loop for 0, which is returned as 0.
    /// </summary>
    private int RemoveZeros(float operand)
    {
        int auxOperand = (int)operand;
        while (auxOperand != 0 && auxOperand % 10 == 0)
        {
            auxOperand /= 10;
        }

        return auxOperand;
    }

    /// <summary>
    /// Follows the same steps as HelpA63, except that the first hint picks one of two texts with
    /// the four parameters A, B, A, B.
    /// </summary>
    private (bool, HelpTextComposition) HelpMotor2(float operandA, float operandB, HelpTextComposition helpText)
    {
        var shouldShowhelp = false;
        helpText = null;
        CurrentStep++;

        if (CurrentStep == 1)
        {

            shouldShowhelp = true;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                helpText = new HelpTextComposition("C116",
                    new string[]{TextTranslator.ValueToId(operandA.ToString(), true),TextTranslator.ValueToId(operandB.ToString(), true),TextTranslator.ValueToId(operandA.ToString(), true),TextTranslator.ValueToId(operandB.ToString(), true)});
            }
            else
            {
                helpText = new HelpTextComposition("C117",
                    new string[]{ TextTranslator.ValueToId(operandA.ToString(), true), TextTranslator.ValueToId(operandB.ToString(), true), TextTranslator.ValueToId(operandA.ToString(), true),TextTranslator.ValueToId(operandB.ToString(), true) });
            }
        }
        else if (CurrentStep == 2)
        {
            if (((operandA > 10 && operandA % 10 != 0) || (operandB > 10 && operandB % 10 != 0)) == false)
            {
                if (operandA % 10 == 0 || operandB % 10 == 0)
                {
                    shouldShowhelp = true;
                    int operandAValue = RemoveZeros(operandA);
                    int operandBValue = RemoveZeros(operandB);
                    helpText = new HelpTextComposition("C106",
                        new string[] { TextTranslator.ValueToId(operandAValue.ToString(), true), TextTranslator.ValueToId(
                            operandBValue.ToString(), true) });
                }
                else
                {
                    switch (operandB)
                    {
                        case 2f:
                            shouldShowhelp = true;
                            helpText = GetPreviousNumberResult(operandA, operandB);
                            break;
                        case 3f:
                            shouldShowhelp = true;
                            helpText = new HelpTextComposition("C108",
                                new string[]
                                { TextTranslator.ValueToId(operandA.ToString(), true), TextTranslator.ValueToId("2", true),
                                    TextTranslator.ValueToId(operandA.ToString(), true) });
                            break;
                        case 4f:
                            shouldShowhelp = true;
                            helpText = GetItsDoubleText(operandA, operandB);
                            break;
                        case 5f:
                            shouldShowhelp = true;
                            helpText = GetPreviousNumberResult(operandA, operandB);
                            break;
                        case 6f:
                            shouldShowhelp = true;
                            helpText = GetItsDoubleText(operandA, operandB);
                            break;
                        case 7f:
                            // Here shouldShowhelp is set inside each branch, which gives the same
                            // result as setting it once before the if.
                            if (operandA == 7f)
                            {
                                shouldShowhelp = true;
                                helpText = new HelpTextComposition("C111", new string[]
                                {
                                    TextTranslator.ValueToId(operandA.ToString(), true), TextTranslator.ValueToId("5", true),
                                    TextTranslator.ValueToId(operandA.ToString(), true), TextTranslator.ValueToId("2", true),
                                });
                            }
                            else
                            {
                                shouldShowhelp = true;
                                helpText = new HelpTextComposition("C106",
                                    new string[]
                                    { TextTranslator.ValueToId(operandB.ToString(), true), TextTranslator.ValueToId(operandA.ToString(), true) });
                            }
                            break;
                        case 8f:
                            shouldShowhelp = true;
                            helpText = GetItsDoubleText(operandA, operandB);
                            break;
                        case 9f:
                            shouldShowhelp = true;
                            helpText = new HelpTextComposition("C110",
                                new string[]
                                {
                                    TextTranslator.ValueToId(operandA.ToString(), true), TextTranslator.ValueToId(operandA.ToString(), true),
                                    TextTranslator.ValueToId(operandA.ToString(), true)
                                });
                            break;
                    }
                }
            }
        }
        else if (CurrentStep >= 3)
        {
            switch (operandB)
            {
                case 3f:
                    shouldShowhelp = true;
                    helpText = GetPreviousNumberResult(operandA, operandB);
                    break;
                case 4f:
                    shouldShowhelp = true;
                    helpText = GetPreviousNumberResult(operandA, operandB);
                    break;
                case 6f:
                    shouldShowhelp = true;
                    helpText = GetPreviousNumberResult(operandA, operandB);
                    break;
                case 7f:
                    shouldShowhelp = true;
                    helpText = GetPreviousNumberResult(operandA, operandB);
                    break;
                case 8f:
                    shouldShowhelp = true;
                    helpText = GetPreviousNumberResult(operandA, operandB);
                    break;
                case 9f:
                    shouldShowhelp = true;
                    helpText = GetPreviousNumberResult(operandA, operandB);
                    break;
            }
        }

        return (shouldShowhelp, helpText);
    }

    /// <summary>
    /// Helps only on the first request, with one of two random texts carrying the second operand;
    /// the first operand is not used.
    /// </summary>
    private (bool, HelpTextComposition) HelpMotor1(float operandA, float operandB, HelpTextComposition helpText)
    {
        var shouldShowhelp = false;
        helpText = null;

        CurrentStep++;

        if (CurrentStep == 1)
        {
            shouldShowhelp = true;
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                helpText = new HelpTextComposition("C166",
                    new string[] { TextTranslator.ValueToId(operandB.ToString(), true) });
            }
            else
            {
                helpText = new HelpTextComposition("C167",
                    new string[] { TextTranslator.ValueToId(operandB.ToString(), true) });
            }
        }

        return (shouldShowhelp, helpText);
    }

    /// <summary>
    /// Helps on the first request only, passing the second operand twice.
    /// </summary>
    private (bool, HelpTextComposition) HelpMotor6(float operandA, float operandB, HelpTextComposition helpText)
    {
        var shouldShowhelp = false;
        helpText = null;

        CurrentStep++;

        if (CurrentStep == 1)
        {
            shouldShowhelp = true;
            helpText = new HelpTextComposition("C168", new string[] {TextTranslator.ValueToId(operandB.ToString(), true), TextTranslator.ValueToId(operandB.ToString(), true)});
        }
        return (shouldShowhelp, helpText);
    }

    /// <summary>
    /// Helps on the first request only, with a text that takes no parameters.
    /// </summary>
    private (bool, HelpTextComposition) HelpMotor5(float operandA, float operandB, HelpTextComposition helpText)
    {
        var shouldShowhelp = false;
        helpText = null;

        CurrentStep++;
        if (CurrentStep == 1)
        {
            shouldShowhelp = true;
            helpText = new HelpTextComposition("S1138", null);
        }

        return (shouldShowhelp, helpText);
    }

    /// <summary>
    /// Builds the hint from the multiple before: 6 x 3 gives the parameters 5, 3 and 15.
    /// </summary>
    private HelpTextComposition GetPreviousNumberResult(float operandA, float operandB)
    {
        return new HelpTextComposition("C107",
            new string[]
            {
                TextTranslator.ValueToId((operandA - 1).ToString(), true), TextTranslator.ValueToId(operandB.ToString(), true),
                TextTranslator.ValueToId(((operandA - 1) * operandB).ToString(), true)
            });
    }
    /// <summary>
    /// Callers reach this only with a second operand of 4, 6 or 8, so the half is a whole number: 7
    /// x 6 gives 7, 6, 7 and 3.
    /// </summary>
    private HelpTextComposition GetItsDoubleText(float operandA, float operandB)
    {
        return new HelpTextComposition("C109",
            new string[]
            {
                TextTranslator.ValueToId(operandA.ToString(), true), TextTranslator.ValueToId(operandB.ToString(), true),
                TextTranslator.ValueToId(operandA.ToString(), true), TextTranslator.ValueToId((operandB / 2).ToString(), true)
            });

    }
    /// <summary>
    /// Read-only pair of a text id and its parameters. Parameters may be null, as with HelpMotor5.
    /// </summary>
    public class HelpTextComposition
    {
        public string TextId { get; }
        public string[] Parameters { get; }

        public HelpTextComposition(string textId, string[] parameters = null)
        {
            TextId = textId;
            Parameters = parameters;
        }
    }
}
