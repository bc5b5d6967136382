/*
 * Builds the puzzle for variations 151 to 156. It makes a ten-slot color sequence with one slot
 * blanked to white and shows it on the Umbrella (151 to 153) or on the Worm (154 to 156). Each
 * sequence uses one random dark color and one random light color. The answer button drawn as
 * correct is tinted with the color hidden under the white slot, and the other buttons get the
 * other shade or palette colors. The returned Statement records the correct option and, for the
 * Worm cases, the EsDescarta flags, and ResetStatement re-enables every button before the base
 * reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor1
{
    /// <summary>
    /// Supplies the statement generation and the reset for this group of variations on top of
    /// VariationBlockM1.
    /// </summary>
    public class B4VariationBlock : VariationBlockM1
    {
        /// <summary>
        /// Sets up the scene as a side effect and returns a new Statement with its flags set. An id
        /// outside 151 to 156 matches no case, so nothing is shown and no flags are set here.
        /// </summary>
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            var _newStatement = new Motor1Controller.Statement();
            // Ids 151 to 153 share one body and ids 154 to 156 share another, and each body
            // branches again on the exact id.
            switch (variationId)
            {
                case "151":
                case "152":
                case "153":
                    // Every Umbrella variation shows the statement text "S871" and centers the
                    // buttons for two options.
                    Dependencies.MotorController.SetStatementText("S871", null);

                    // Reordenar los botones dependiendo de cuantas alternativas se quiera mostrar
                    Dependencies.MotorController.RecenterButtons2();

                    // Shows the Umbrella object, which displays the sequence passed to it further
                    // down.
                    Dependencies.Resources.Umbrella.gameObject.SetActive(true);

                    // Enables the big image of one button per child of OpcionsPare, so
                    // ButtonComponents must have at least that many entries.
                    for (int i = 0; i < Dependencies.MotorController.OpcionsPare.transform.childCount; i++)
                    {
                        Dependencies.Resources.ButtonComponents[i].BigImage.enabled = true;
                    }

                    // Cambios colores y textos
                    var colors = new List<Color>();
                    Color32[] colors32 = new Color32[]
                        {
                            new Color32(255,255,0,255),
                            new Color32(0,0,255,255),
                            new Color32(255,60,0,255),
                            new Color32(139,198,62,255),
                            new Color32(195,131,184,255),
                            new Color32(228,195,65,255),
                            new Color32(90,154,81,255),
                            new Color32(108,109,112,255),
                            new Color32(166,117,81,255),
                            new Color32(104,147,205,255),
                            new Color32(248,180,110,255)

                        };
                    for (int i = 0; i < colors32.Length; i++)
                    {
                        colors.Add(colors32[i]);
                    }

                    var correctId = 0;
                    Color32[] dombrelles = new Color32[10];
                    Color32[] diferentsColors = new Color32[2];
                    for (int i = 0; i < 2; i++)
                    {
                        // Unity's integer Random.Range leaves out its upper bound. The first color
                        // therefore gets channels from 0 to 154 and the second from 155 to 254,
                        // which keeps the two shades apart in brightness.
                        if (i == 0) diferentsColors[i] = new Color32((byte)Random.Range(0, 155), (byte)Random.Range(0, 155), (byte)Random.Range(0, 155), 255);
                        else diferentsColors[i] = new Color32((byte)Random.Range(155, 255), (byte)Random.Range(155, 255), (byte)Random.Range(155, 255), 255);
                    }
                    Color32 opColor = new Color32();
                    Color32 opColor2 = new Color32();

                    // Picks the slot, from 0 to 9, that is drawn white and whose color the player
                    // has to find.
                    var randoomIndex = Random.Range(0, 10);

                    var firstIndex = 0;
                    var secondIndex = 0;
                    var logic = 0;
                    var correctOP = 2;

                    // Gives 1 or 2, which decides which of the two buttons shows the hidden color.
                    correctId = Random.Range(1, 3);

                    // Variation 151 always uses the alternating pattern, while 152 and 153 draw
                    // their pattern below.
                    if (variationId == "151")
                    {
                        for (int i = 0; i < 10; i++)
                        {
                            // Even slots get the dark color and odd slots the light one, except
                            // the blank slot, which is white.
                            dombrelles[i] = i == randoomIndex ? new Color32(255, 255, 255, 255) : diferentsColors[i % 2 == 0 ? 0 : 1];
                        }

                        // The pattern repeats every 2 slots and 10 is even, so slot (r+2)%10 has
                        // the same parity as r and is never r. That makes opColor the hidden color
                        // and opColor2 the other shade. For example, r=3 reads slot 5 (light) for
                        // opColor and slot 4 (dark) for opColor2.
                        firstIndex = (randoomIndex + 2) % dombrelles.Length;
                        secondIndex = (randoomIndex + 1) % dombrelles.Length;
                        opColor = dombrelles[firstIndex];
                        opColor2 = dombrelles[secondIndex];
                    }
                    else
                    {
                        // Variation 152 draws logic 1 or 2 and variation 153 draws 1, 2 or 3.
                        // Logic 1 repeats the alternating pattern of 151.
                        if (variationId == "152") logic = Random.Range(1, 3);
                        else if (variationId == "153") logic = Random.Range(1, 4);

                        if (logic == 1)
                        {
                            for (int i = 0; i < 10; i++)
                            {
                                dombrelles[i] = i == randoomIndex ? new Color32(255, 255, 255, 255) : diferentsColors[i % 2 == 0 ? 0 : 1];
                            }
                            firstIndex = (randoomIndex + 2) % dombrelles.Length;
                            secondIndex = (randoomIndex + 1) % dombrelles.Length;
                            opColor = dombrelles[firstIndex];
                            opColor2 = dombrelles[secondIndex];
                        }
                        else if (logic == 2)
                        {
                            // The pattern repeats every 5 slots: three dark slots then two light
                            // ones, so slots 0 to 2 and 5 to 7 are dark and 3 to 4 and 8 to 9 are
                            // light.
                            for (int i = 0; i < 10; i++)
                            {
                                if (i == randoomIndex)
                                {
                                    dombrelles[i] = new Color32(255, 255, 255, 255);
                                    // A blank inside a dark run hides the dark color, so opColor
                                    // is dark. Otherwise it is light, so r=8 gives a light
                                    // opColor.
                                    if (randoomIndex == 0 || randoomIndex == 1 || randoomIndex == 2 || randoomIndex == 5 || randoomIndex == 6 || randoomIndex == 7)
                                    {
                                        opColor = diferentsColors[0];
                                        opColor2 = diferentsColors[1];
                                    }
                                    else
                                    {
                                        opColor = diferentsColors[1];
                                        opColor2 = diferentsColors[0];
                                    }
                                }
                                else
                                {
                                    // Slots that are not blank take their shade from the position
                                    // within the three-dark, two-light run.
                                    if (i <= 2) dombrelles[i] = diferentsColors[0];
                                    else if (i >= 3 && i < 5) dombrelles[i] = diferentsColors[1];
                                    else if (i >= 5 && i < 8) dombrelles[i] = diferentsColors[0];
                                    else if (i >= 8 && i < 10) dombrelles[i] = diferentsColors[1];

                                }
                            }
                        }
                        else if (logic == 3)
                        {
                            // The pattern here is four dark slots then one light slot, so only
                            // slots 4 and 9 are light.
                            for (int i = 0; i < 10; i++)
                            {
                                if (i == randoomIndex)
                                {
                                    dombrelles[i] = new Color32(255, 255, 255, 255);
                                    // A blank at 4 or 9 hides the light color, and a blank
                                    // anywhere else hides the dark one.
                                    if (randoomIndex == 4 || randoomIndex == 9)
                                    {
                                        opColor = diferentsColors[1];
                                        opColor2 = diferentsColors[0];
                                    }
                                    else
                                    {
                                        opColor = diferentsColors[0];
                                        opColor2 = diferentsColors[1];
                                    }
                                }
                                else
                                {
                                    // Shades the slots that are not blank by the four-dark,
                                    // one-light layout.
                                    if (i <= 3) dombrelles[i] = diferentsColors[0];
                                    else if (i == 4) dombrelles[i] = diferentsColors[1];
                                    else if (i >= 5 && i < 9) dombrelles[i] = diferentsColors[0];
                                    else if (i == 9) dombrelles[i] = diferentsColors[1];
                                }
                            }
                        }
                    }
                    // Passes the ten colors and the blank slot to the Umbrella component so it can
                    // draw them.
                    Dependencies.Resources.Umbrella.GetComponent<Umbrella>().Set(dombrelles, randoomIndex);

                    // Only one of the first two options is marked correct in these variations.
                    switch (correctId)
                    {
                        case 1:
                            _newStatement._OP1Correcta = true;
                            break;
                        case 2:
                            _newStatement._OP2Correcta = true;
                            break;
                    }

                    var numObjectsOP = 0;
                    var buttonIndex = 0;
                    var swapped = false;
                    var swappedLast = false;
                    // Tints exactly two buttons. The button at correctId-1 gets the hidden color
                    // opColor and the other gets opColor2, so correctId=2 gives button 0 opColor2
                    // and button 1 opColor.
                    while (numObjectsOP < correctOP)
                    {
                        if (buttonIndex == correctId - 1 && !swapped)
                        {
                            Dependencies.Resources.ButtonComponents[buttonIndex].BigImage.color = opColor;
                            swapped = true;
                        } else
                        {
                            Dependencies.Resources.ButtonComponents[buttonIndex].BigImage.color = opColor2;
                            swappedLast = true;

                        }

                        numObjectsOP++;
                        buttonIndex++;
                    }

                    break;

                case "154":
                case "155":
                case "156":

                    Dependencies.MotorController.SetStatementText("S871", null);

                    // Worm variations show the same statement text but display the sequence on the
                    // Worm object instead of the Umbrella.
                    Dependencies.Resources.Worm.gameObject.SetActive(true);

                    for (int i = 0; i < Dependencies.MotorController.OpcionsPare.transform.childCount; i++)
                    {
                        Dependencies.Resources.ButtonComponents[i].BigImage.enabled = true;
                    }

                    // Cambios colores y textos
                    var colors2 = new List<Color>();
                    // A fixed palette of 11 colors is copied into colors2. Buttons past the first
                    // wrong one draw their tint from this list.
                    Color32[] colors322 = new Color32[]
                        {
                            new Color32(255,255,0,255),
                            new Color32(0,0,255,255),
                            new Color32(255,60,0,255),
                            new Color32(139,198,62,255),
                            new Color32(195,131,184,255),
                            new Color32(228,195,65,255),
                            new Color32(90,154,81,255),
                            new Color32(108,109,112,255),
                            new Color32(166,117,81,255),
                            new Color32(104,147,205,255),
                            new Color32(248,180,110,255)

                        };
                    for (int i = 0; i < colors322.Length; i++)
                    {
                        colors2.Add(colors322[i]);
                    }

                    var correctId2 = 0;
                    Color32[] diferentsColors2 = new Color32[4];
                    for (int i = 0; i < 2; i++)
                    {
                        // Same dark and light draw as in the Umbrella branch: channels 0 to 154
                        // for the first color and 155 to 254 for the second.
                        if (i == 0) diferentsColors2[i] = new Color32((byte)Random.Range(0, 155), (byte)Random.Range(0, 155), (byte)Random.Range(0, 155), 255);
                        else diferentsColors2[i] = new Color32((byte)Random.Range(155, 255), (byte)Random.Range(155, 255), (byte)Random.Range(155, 255), 255);
                    }
                    Color32[] diferentsColors3 = new Color32[10];

                    Color32 opColor22 = new Color32();
                    Color32 opColor23 = new Color32();

                    // Only slots 0 to 4 can be blanked here. As a result secondIndex2 runs from 1
                    // to 5 and firstIndex2 from 2 to 6.
                    var randoomIndex2 = Random.Range(0, 5);

                    var firstIndex2 = 0;
                    var secondIndex2 = 0;

                    for (int i = 0; i < 10; i++)
                    {
                        // Uses the same alternating pattern as variation 151, with white at the
                        // blank slot.
                        diferentsColors3[i] = i == randoomIndex2 ? new Color32(255, 255, 255, 255) : diferentsColors2[i % 2 == 0 ? 0 : 1];
                    }

                    // The slot two places ahead has the blank's parity, so opColor22 is the hidden
                    // color and opColor23 the other shade. For example, r=2 gives slot 4 (dark)
                    // and slot 3 (light).
                    firstIndex2 = (randoomIndex2 + 2) % diferentsColors3.Length;
                    secondIndex2 = (randoomIndex2 + 1) % diferentsColors3.Length;
                    opColor22 = diferentsColors3[firstIndex2];
                    opColor23 = diferentsColors3[secondIndex2];
                    // Passes the ten colors and the blank slot to the Worm component to display.
                    Dependencies.Resources.Worm.GetComponent<Worm>().Set(diferentsColors3, randoomIndex2);

                    var numAlternativas2 = 0;

                    // The number of options, and the range that correctId2 is drawn from, grow
                    // with the id: two for 154, three for 155, four for 156. Variation 156 calls
                    // no recenter method.
                    if (variationId == "154")
                    {
                        correctId2 = Random.Range(1, 3);
                        Dependencies.MotorController.RecenterButtons2();
                        numAlternativas2 = 2;
                    }
                    else if (variationId == "155")
                    {
                        correctId2 = Random.Range(1, 4);
                        Dependencies.MotorController.RecenterButtons3();
                        numAlternativas2 = 3;

                    }
                    else if (variationId == "156")
                    {
                        correctId2 = Random.Range(1, 5);
                        numAlternativas2 = 4;

                    }

                    // Marks the drawn option correct and sets the EsDescarta flags. For cases 1 to
                    // 3, the other two of the first three options get true and option 4 gets
                    // false. For case 4, options 1 and 3 get true and option 2 gets false.
                    switch (correctId2)
                    {
                        case 1:
                            _newStatement._OP1Correcta = true;
                            _newStatement._OP2EsDescarta = true;
                            _newStatement._OP3EsDescarta = true;
                            _newStatement._OP4EsDescarta = false;
                            break;
                        case 2:
                            _newStatement._OP2Correcta = true;
                            _newStatement._OP1EsDescarta = true;
                            _newStatement._OP3EsDescarta = true;
                            _newStatement._OP4EsDescarta = false; 
                            break;
                        case 3:
                            _newStatement._OP3Correcta = true;
                            _newStatement._OP2EsDescarta = true;
                            _newStatement._OP4EsDescarta = false;
                            _newStatement._OP1EsDescarta = true;
                            break;
                        case 4:
                            _newStatement._OP4Correcta = true;
                            _newStatement._OP2EsDescarta = false;
                            _newStatement._OP3EsDescarta = true;
                            _newStatement._OP1EsDescarta = true;
                            break;
                    }

                    var numObjectsOP2 = 0;
                    var buttonIndex2 = 0;
                    var indexInList = 0;
                    var swapped2 = false;
                    swappedLast = false;
                    // Tints each shown button in order. The correct button gets the hidden color,
                    // the first other button gets the other shade, and any further buttons get
                    // palette colors. For example, 156 with correctId2=3 gives palette, palette,
                    // hidden, palette after button 0 takes opColor23.
                    while (numObjectsOP2 < numAlternativas2)
                    {
                        // Each buttonIndex2 comes up only once, so this branch fires only for the
                        // button at correctId2-1.
                        if (buttonIndex2 == correctId2 - 1 && !swapped2)
                        {
                            Dependencies.Resources.ButtonComponents[buttonIndex2].BigImage.color = opColor22;
                            swapped = true;

                        } else if(!swappedLast)
                        {
                            // Only the first wrong button gets the sequence's other shade, after
                            // which swappedLast sends later wrong buttons to the palette.
                            Dependencies.Resources.ButtonComponents[buttonIndex2].BigImage.color = opColor23;
                            swappedLast = true;
                            // Removes the entry at position secondIndex2 (1 to 5) from colors2
                            // before any random draw, leaving ten entries.
                            colors2.RemoveAt(secondIndex2);
                        } else
                        {
                            // Draws a random remaining palette color and then removes it, so no
                            // two palette-tinted buttons share a color. At most two are needed,
                            // which ten entries cover.
                            indexInList = Random.Range(0, colors2.Count);

                            Dependencies.Resources.ButtonComponents[buttonIndex2].BigImage.color = colors2[indexInList];
                            colors2.RemoveAt(indexInList);
                        }

                        numObjectsOP2++;
                        buttonIndex2++;

                    }
                    break;

            }

            // The Statement holds only the flags set above. The colors live on the Umbrella or
            // Worm and on the buttons.
            return _newStatement;
        }

        /// <summary>
        /// Restores the button state that this block changed before the base reset runs.
        /// </summary>
        public override void ResetStatement()
        {
            // Re-activates every answer button, undoing any recentering to two or three options,
            // before the base class resets the statement.
            Dependencies.MotorController.AllButtonsActivated();
            base.ResetStatement();
        }

    }
}
