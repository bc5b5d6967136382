/*
 * Builds a statement for variations 195 to 200, where a note shows one entry and the player picks
 * the option that comes right after it (195, 196, 197) or right before it (198, 199, 200). Four
 * options are drawn into parallel lists: keys, numbers, and for 197 and 200 a per-option key from
 * the twelve-entry list. The draw made when missingMeasure entries exist is the correct one and
 * also fixes the note's values, and later draws that would match the note are dropped. The correct
 * flag follows missingMeasure. A note prefab is then created and every text is filled through
 * TextTranslator.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Core.TranslationModule.Components;
using System;

namespace Contents.Motors.Motor1
{
    public class D11VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement item = new Motor1Controller.Statement();

            // D11 Reconocer el día anterior o siguiente en el calendario
            if (variationId == "195" || variationId == "196" || variationId == "197" || variationId == "198" || variationId == "199" || variationId == "200")
            {
                // Parallel lists: in the branches that fill them, index i of nameMeasures, unitys
                // and aditionDimension all describe option i, so entries must always be added
                // together.
                List<string> nameMeasures = new List<string>();
                List<int> unitys = new List<int>();
                List<string> aditionDimension = new List<string>();
                // Seven translation keys used as a cycle: the one-step moves below wrap index 0 to
                // 6 and 6 to 0.
                List<string> measures = new List<string>()
                {
                    "S943",
                    "S944",
                    "S945",
                    "S946",
                    "S947",
                    "S948",
                    "S949"
                };
                // Twelve translation keys. The day-limit switches for 197 and 200 give index 1 a
                // limit of 28, indices 3, 5, 8 and 10 a limit of 30, and every other index 31.
                List<string> aditionDimensions = new List<string>()
                {
                    "S1727",
                    "S1728",
                    "S1729",
                    "S1730",
                    "S1731",
                    "S1732",
                    "S1733",
                    "S1734",
                    "S1735",
                    "S1736",
                    "S1737",
                    "S1738"
                };
                MotorController.SetTextSize(30, 100);
                // Range(0,4) gives 0 to 3. It is both the button that holds the correct answer and
                // the list size at which the correct draw happens.
                int missingMeasure = Random.Range(0, 4);
                int adictionalMeasure = 0;
                // One key shared by all four options and by the note in 196 and 199.
                int valAux2 = Random.Range(0, aditionDimensions.Count);
                // Holds the note's number or day. Starting at -1, it cannot equal any drawn number
                // before the correct draw sets it, so early draws in 196 and 199 are never
                // dropped.
                int valAux3 = -1;
                int valAux4 = 0;

                // Four different keys are needed. The draw made when the list holds missingMeasure
                // entries is correct, and the note gets its neighbour. For 195, drawing index 0
                // gives note index 6 and correct option index 0; for 198, drawing index 6 gives
                // note index 0.
                if (variationId == "195" || variationId == "198")
                {
                    while (nameMeasures.Count < 4)
                    {
                        int valAux = Random.Range(0, measures.Count);

                        if (!nameMeasures.Contains(measures[valAux]))
                        {
                            if (nameMeasures.Count == missingMeasure)
                            {
                                if (variationId == "195")
                                {
                                    adictionalMeasure = valAux - 1;
                                    if (adictionalMeasure == -1) adictionalMeasure = 6;
                                }
                                else if (variationId == "198")
                                {
                                    adictionalMeasure = valAux + 1;
                                    if (adictionalMeasure == 7) adictionalMeasure = 0;
                                }
                            }
                            nameMeasures.Add(measures[valAux]);
                        }
                    }
                }
                else if (variationId == "196" || variationId == "199")
                {
                    // Keys may repeat here, and each option also gets a number from 2 to 19. The
                    // correct draw sets the note's key one step away and copies its number into
                    // valAux3.
                    while (nameMeasures.Count < 4)
                    {
                        int valAux = Random.Range(0, measures.Count);
                        int valAux1 = Random.Range(2, 20);
                        if (nameMeasures.Count == missingMeasure)
                        {
                            if (variationId == "196")
                            {
                                adictionalMeasure = valAux - 1;
                                valAux3 = valAux1;
                                if (adictionalMeasure == -1) adictionalMeasure = 6;
                            }
                            else if (variationId == "199")
                            {
                                adictionalMeasure = valAux + 1;
                                valAux3 = valAux1;
                                if (adictionalMeasure == 7) adictionalMeasure = 0;
                            }
                        }

                        // Once the note is fixed, a draw is dropped only when its key equals the
                        // note's key and its number equals valAux3. The correct draw's key is
                        // always one step from the note's, so it is always kept.
                        if (measures[valAux] != measures[adictionalMeasure] || valAux1 != valAux3)
                        {
                            nameMeasures.Add(measures[valAux]);
                            unitys.Add(valAux1);
                        }
                    }
                }
                else if (variationId == "197")
                {
                    // Each draw gives a twelve-entry index, a key and a day. In about one draw in
                    // three the day is 29 to 31 and index 1 is moved to 2; otherwise the day is 1
                    // to 31.
                    while (nameMeasures.Count < 4)
                    {
                        int valAux = Random.Range(0, aditionDimensions.Count);
                        int valAux1 = Random.Range(0, measures.Count);
                        int aux = Random.Range(0, 3);

                        int dayValue = 0;
                        if (aux == 2)
                        {
                            dayValue = Random.Range(29, 32);
                            if (valAux == 1) { valAux++; }
                        }
                        else
                        {
                            dayValue = Random.Range(1, 32);
                        }

                        // At the correct draw, the note takes the previous key, the previous day
                        // and the index as drawn (valAux4). Day 1 gives 0, which becomes 31.
                        if (nameMeasures.Count == missingMeasure)
                        {
                            valAux4 = valAux;
                            adictionalMeasure = valAux1 - 1;
                            if (adictionalMeasure == -1) { adictionalMeasure = 6; }
                            valAux3 = dayValue - 1;

                            if (valAux3 <= 0) valAux3 = 31;

                            // If the note's day reaches the index's limit, it is clamped to that
                            // limit and the correct option moves to day 1 of the next index. Day 1
                            // at index 4 gives note 31 at index 4 and option 1 at index 5. Day 31
                            // at index 3 gives note 30 at index 3 and option 1 at index 4.
                            switch (valAux4)
                            {
                                case 1:
                                    if (valAux3 >= 28) { valAux3 = 28; dayValue = 1; valAux++; }
                                    break;
                                case 3: case 5: case 8: case 10:
                                    if (valAux3 >= 30) { valAux3 = 30; dayValue = 1; valAux++; }
                                    break;
                                case 0: case 2: case 4: case 6: case 7: case 9: case 11:
                                    if (valAux3 >= 31) { valAux3 = 31; dayValue = 1; valAux++; }
                                    break;
                            }
                            // Stepping past the last index wraps to 0, so day 1 at index 11 gives
                            // an option at index 0.
                            if (valAux >= aditionDimensions.Count) valAux = 0;
                        }

                        // Only a draw equal to the note in key, day and index is dropped. The
                        // correct draw's key differs from the note's, so it is always kept.
                        if (measures[valAux1] != measures[adictionalMeasure] || dayValue != valAux3 || aditionDimensions[valAux] != aditionDimensions[valAux4])
                        {
                            nameMeasures.Add(measures[valAux1]);
                            unitys.Add(dayValue);
                            aditionDimension.Add(aditionDimensions[valAux]);
                        }
                    }
                }
                else if (variationId == "200")
                {
                    // Same kind of draw as 197, but the note shows the next key and the next day.
                    // A roll-over sends the correct option back to the last day of the previous
                    // index.
                    while (nameMeasures.Count < 4)
                    {
                        int valAux = Random.Range(0, aditionDimensions.Count);
                        int valAux1 = Random.Range(0, measures.Count);
                        int aux = Random.Range(0, 3);

                        int dayValue = 0;
                        // About one draw in three gives 0 or 1, so the next-day note can wrap.
                        // Index 1 is moved to 2 when the day is 28 or more, so the 28-day month
                        // never gets a day or next-day note past its end.
                        if (aux == 2) { dayValue = Random.Range(0, 2); }
                        else { dayValue = Random.Range(2, 32); }
                        if (valAux == 1 && dayValue >= 28) valAux++;

                        if (nameMeasures.Count == missingMeasure)
                        {
                            valAux4 = valAux;
                            // The note takes the following key, wrapping index 6 to 0.
                            adictionalMeasure = valAux1 + 1;
                            if (adictionalMeasure == 7) { adictionalMeasure = 0; }
                            valAux3 = dayValue + 1;

                            // A next day of 31 or more is reset to 1, which triggers the roll-over
                            // below. Day 30 at index 0 gives note 1 at index 0.
                            if (valAux3 >= 31 || valAux3 <= 0) valAux3 = 1;

                            // When the note's day is 1, the correct option becomes the last day of
                            // the previous index. Day 0 at index 4 gives note 1 at index 4 and
                            // option 30 at index 3. At index 2 the option becomes 28 at index 1.
                            switch (valAux4)
                            {
                                case 0: case 1: case 3: case 5:
                                case 7: case 8: case 10:
                                    if (valAux3 <= 1) { valAux3 = 1; dayValue = 31; valAux--; }
                                    break;
                                case 4: case 6: case 9: case 11:
                                    if (valAux3 <= 1) { valAux3 = 1; dayValue = 30; valAux--; }
                                    break;
                                case 2:
                                    if (valAux3 <= 1) { valAux3 = 1; dayValue = 28; valAux--; }
                                    break;
                            }
                            // Index 0 steps back to -1, which wraps to 11, so that option shows 31
                            // at index 11.
                            if (valAux < 0) valAux = aditionDimensions.Count - 1;
                        }
                        if (measures[valAux1] != measures[adictionalMeasure] || dayValue != valAux3 || aditionDimensions[valAux] != aditionDimensions[valAux4])
                        {
                            // Only a draw away from the correct position can still hold day 0
                            // here, because the correct one was reset by the roll-over; it is
                            // shown as 1.
                            if (dayValue <= 0) dayValue = 1;
                            nameMeasures.Add(measures[valAux1]);
                            unitys.Add(dayValue);
                            aditionDimension.Add(aditionDimensions[valAux]);
                        }
                    }
                }

                // Besides the correct flag, two other buttons get the EsDescarta flag: buttons 2
                // and 4 when missingMeasure is 2, otherwise two of buttons 1 to 3.
                switch (missingMeasure)
                {
                    case 0: item._OP1Correcta = true; item._OP2EsDescarta = true; item._OP3EsDescarta = true; break;
                    case 1: item._OP2Correcta = true; item._OP1EsDescarta = true; item._OP3EsDescarta = true; break;
                    case 2: item._OP3Correcta = true; item._OP2EsDescarta = true; item._OP4EsDescarta = true; break;
                    case 3: item._OP4Correcta = true; item._OP2EsDescarta = true; item._OP3EsDescarta = true; break;
                }

                bool hasInvalidTranslation = false;
                // The note is created under PrefabContainer. Child 0 later receives the note's own
                // text, and the first child of child 1 receives the label for key S1742.
                GameObject newSpriteObject = GameObject.Instantiate(
                    Resources.NotePrefab,
                    MotorController.gameObject.transform.position,
                    Quaternion.identity,
                    Resources.PrefabContainer.transform);
                newSpriteObject.SetActive(true);
                newSpriteObject.GetComponent<RectTransform>().localPosition =
                newSpriteObject.transform.localScale = Vector3.one;

                newSpriteObject.transform.GetChild(1).transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = TextTranslator.GetCurrentLanguageValue("S1742", default, out hasInvalidTranslation);

                // 195 and 198 show keys only. 196 and 199 add the option's number and the shared
                // valAux2 key. 197 and 200 use each option's own key from aditionDimension.
                if (variationId == "195") // Le falta una medida - Operaciones de suma
                {
                    item._OP1Text = TextTranslator.GetCurrentLanguageValue(nameMeasures[0], default, out hasInvalidTranslation);
                    item._OP2Text = TextTranslator.GetCurrentLanguageValue(nameMeasures[1], default, out hasInvalidTranslation);
                    item._OP3Text = TextTranslator.GetCurrentLanguageValue(nameMeasures[2], default, out hasInvalidTranslation);
                    item._OP4Text = TextTranslator.GetCurrentLanguageValue(nameMeasures[3], default, out hasInvalidTranslation);
                    newSpriteObject.gameObject.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text =
                    TextTranslator.GetCurrentLanguageValue(measures[adictionalMeasure], default, out hasInvalidTranslation);
                    MotorController.SetStatementText("S942");
                }
                if (variationId == "196") // Le falta una medida - Operaciones de suma
                {
                    item._OP1Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[0], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[0]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimensions[valAux2], default, out hasInvalidTranslation)}";
                    item._OP2Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[1], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[1]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimensions[valAux2], default, out hasInvalidTranslation)}";
                    item._OP3Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[2], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[2]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimensions[valAux2], default, out hasInvalidTranslation)}";
                    item._OP4Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[3], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[3]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimensions[valAux2], default, out hasInvalidTranslation)}";
                    // valAux3 is the correct option's number, so the note shows one less: correct
                    // number 10 gives note 9.
                    newSpriteObject.gameObject.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text =
                        $"{TextTranslator.GetCurrentLanguageValue(measures[adictionalMeasure], default, out hasInvalidTranslation)}{Environment.NewLine}{valAux3-1}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimensions[valAux2], default, out hasInvalidTranslation)}";
                    MotorController.SetStatementText("S942");
                }
                else if (variationId == "197") // Le falta una medida - Operaciones de suma
                {
                    item._OP1Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[0], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[0]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimension[0], default, out hasInvalidTranslation)}";
                    item._OP2Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[1], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[1]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimension[1], default, out hasInvalidTranslation)}";
                    item._OP3Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[2], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[2]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimension[2], default, out hasInvalidTranslation)}";
                    item._OP4Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[3], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[3]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimension[3], default, out hasInvalidTranslation)}";
                    // valAux3 is already the previous day and valAux4 the index as drawn before
                    // any roll-over, so both are shown unchanged.
                    newSpriteObject.gameObject.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text =
                        $"{TextTranslator.GetCurrentLanguageValue(measures[adictionalMeasure], default, out hasInvalidTranslation)}{Environment.NewLine}{valAux3}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimensions[valAux4], default, out hasInvalidTranslation)}";
                    MotorController.SetStatementText("S942");
                }
                else if (variationId == "198") // Le falta una medida - Operaciones de resta
                {
                    item._OP1Text = TextTranslator.GetCurrentLanguageValue(nameMeasures[0], default, out hasInvalidTranslation);
                    item._OP2Text = TextTranslator.GetCurrentLanguageValue(nameMeasures[1], default, out hasInvalidTranslation);
                    item._OP3Text = TextTranslator.GetCurrentLanguageValue(nameMeasures[2], default, out hasInvalidTranslation);
                    item._OP4Text = TextTranslator.GetCurrentLanguageValue(nameMeasures[3], default, out hasInvalidTranslation);
                    newSpriteObject.gameObject.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text =
                    TextTranslator.GetCurrentLanguageValue(measures[adictionalMeasure], default, out hasInvalidTranslation);
                    MotorController.SetStatementText("S950");
                }
                else if (variationId == "199") // Le falta una medida - Operaciones de resta
                {
                    item._OP1Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[0], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[0]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimensions[valAux2], default, out hasInvalidTranslation)}";
                    item._OP2Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[1], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[1]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimensions[valAux2], default, out hasInvalidTranslation)}";
                    item._OP3Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[2], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[2]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimensions[valAux2], default, out hasInvalidTranslation)}";
                    item._OP4Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[3], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[3]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimensions[valAux2], default, out hasInvalidTranslation)}";
                    // The note shows one more than the correct option's number: correct number 10
                    // gives note 11.
                    newSpriteObject.gameObject.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text =
                        $"{TextTranslator.GetCurrentLanguageValue(measures[adictionalMeasure], default, out hasInvalidTranslation)}{Environment.NewLine}{valAux3+1}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimensions[valAux2], default, out hasInvalidTranslation)}";
                    MotorController.SetStatementText("S950");
                }
                else if (variationId == "200") // Le falta una medida - Operaciones de resta
                {
                    item._OP1Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[0], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[0]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimension[0], default, out hasInvalidTranslation)}";
                    item._OP2Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[1], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[1]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimension[1], default, out hasInvalidTranslation)}";
                    item._OP3Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[2], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[2]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimension[2], default, out hasInvalidTranslation)}";
                    item._OP4Text = $"{TextTranslator.GetCurrentLanguageValue(nameMeasures[3], default, out hasInvalidTranslation)}{Environment.NewLine}{unitys[3]}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimension[3], default, out hasInvalidTranslation)}";
                    // valAux3 is already the next day and valAux4 the index as drawn, so day 30 at
                    // index 4 shows as 31 at index 4.
                    newSpriteObject.gameObject.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text =
                        $"{TextTranslator.GetCurrentLanguageValue(measures[adictionalMeasure], default, out hasInvalidTranslation)}{Environment.NewLine}{valAux3}{Environment.NewLine}{TextTranslator.GetCurrentLanguageValue(aditionDimensions[valAux4], default, out hasInvalidTranslation)}";
                    MotorController.SetStatementText("S950");
                }
            }

            return item;
        }

        public override void ResetStatement()
        {
            MotorController.AllButtonsActivated();
            base.ResetStatement();
        }
    }
}
