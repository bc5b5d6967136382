/*
 * Builds one four-option multiple-choice statement about mass units from a numeric variation id
 * (263 to 266). GenerateVariation first fills _massMeasurements with one unit per option slot,
 * then picks a measure image whose unit is drawn from those slots. It then hands off to a
 * per-variation method that writes the four option texts and sets _correctBox, and finally maps
 * that box onto the statement's Correcta and EsDescarta flags. _previousMassUnit survives between
 * calls, so consecutive statements tend to show different units. GenerateVariation enlarges the
 * grid layout threefold and ResetStatement puts it back, so the two calls must alternate.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

namespace Contents.Motors.Motor1
{
    public class D31VariationBlock : VariationBlockM1
    {
        private const int NUM_OPTIONS = 4;
        private const string ID_STATEMENT = "S904";
        /// <summary>
        /// Numeric variation parsed from the id string; it selects both the unit list and the
        /// option logic.
        /// </summary>
        private int _variation;
        /// <summary>
        /// 1-based position of the correct option; it is only written when a matching slot is
        /// found, and any value outside 1 to 4 marks no option in the switch below.
        /// </summary>
        private int _correctBox = -1;
        private Motor1Controller.Statement _statement;
        private MeasureImageGenerator.MeasureImageType _temporalMeasureImage;
        /// <summary>
        /// Unit for each option slot, in button order; LogicVariation266 shrinks it to NUM_OPTIONS
        /// before the option texts index slots 0 to 3.
        /// </summary>
        private List<MassUnits> _massMeasurements = new List<MassUnits>();
        /// <summary>
        /// Unit of the last image shown, compared in the retry loop so the next statement avoids
        /// repeating it.
        /// </summary>
        private MassUnits _previousMassUnit;

        protected override Motor1Controller.Statement GenerateVariation(string variation)
        {
            _statement = new Motor1Controller.Statement();
            // int.Parse throws on a non-numeric id, and the dictionary lookup below throws for any
            // number other than 263 to 266.
            _variation = int.Parse(variation);
            Dependencies.MotorController.SetStatementText(ID_STATEMENT);
            // Must run before the image pick, because the image unit is drawn from this list.
            SetMassMeasurements();

            // Up to 20 draws try to get an image unit that differs from the previous statement's;
            // after the 20th draw a repeat is accepted.
            var tries = 0;
            do
            {
                _temporalMeasureImage = Dependencies.MeasureImageGenerator.GetImageMassUnit(_massMeasurements[Random.Range(0, _massMeasurements.Count)]);
                _statement._images = new Sprite[] { _temporalMeasureImage._image };
                tries++;
            } while (_temporalMeasureImage._massUnit == _previousMassUnit && tries < 20);

            _previousMassUnit = _temporalMeasureImage._massUnit;

            var variationsBlock = new Dictionary<int, System.Action>
            {
                { 263, LogicVariation263And264 },
                { 264, LogicVariation263And264 },
                { 265, LogicVariation265 },
                { 266, LogicVariation266 }
            };
            // Runs the option logic for this variation; 263 and 264 share one method that branches
            // on _variation inside.
            variationsBlock[_variation]();

            // Maps the 1-based _correctBox onto the statement: the right option gets Correcta and
            // two other options get EsDescarta.
            switch (_correctBox)
            {
                case 1:
                    _statement._OP1Correcta = true;
                    _statement._OP2EsDescarta = true;
                    _statement._OP3EsDescarta = true;
                    break;

                case 2:
                    _statement._OP2Correcta = true;
                    _statement._OP1EsDescarta = true;
                    _statement._OP3EsDescarta = true;
                    break;

                case 3:
                    _statement._OP3Correcta = true;
                    _statement._OP2EsDescarta = true;
                    _statement._OP4EsDescarta = true;
                    break;

                case 4:
                    _statement._OP4Correcta = true;
                    _statement._OP2EsDescarta = true;
                    _statement._OP3EsDescarta = true;
                    break;

                default:
                    break;
            }

            // Multiplies the current scale, so without ResetStatement between statements it
            // compounds to 3, 9, 27 and so on.
            Dependencies.Resources.GridLayout.transform.localScale *= 3;

            Dependencies.MotorController.ButtonsTextLowerCase();
            return _statement;
        }

        /// <summary>
        /// Clearing matters because the list is a field reused across statements; 266 adds six
        /// units, so LogicVariation266 must remove two before slots 0 to 3 are read.
        /// </summary>
        private void SetMassMeasurements()
        {
            _massMeasurements.Clear();
            switch (_variation)
            {
                case 263:
                    _massMeasurements.Add(MassUnits.kg);
                    _massMeasurements.Add(MassUnits.kg);
                    _massMeasurements.Add(MassUnits.kg);
                    _massMeasurements.Add(MassUnits.kg);
                    break;

                case 264:
                    _massMeasurements.Add(MassUnits.g);
                    _massMeasurements.Add(MassUnits.g);
                    _massMeasurements.Add(MassUnits.kg);
                    _massMeasurements.Add(MassUnits.kg);
                    break;

                case 265:
                    _massMeasurements.Add(MassUnits.g);
                    _massMeasurements.Add(MassUnits.kg);
                    _massMeasurements.Add(MassUnits.t);
                    // The fourth slot repeats one of g, kg or t at random; LogicVariation265 never
                    // scans it and prints it with an extra 0.
                    _massMeasurements.Add(_massMeasurements[Random.Range(0, _massMeasurements.Count)]);
                    break;

                case 266:
                    _massMeasurements.Add(MassUnits.g);
                    _massMeasurements.Add(MassUnits.kg);
                    _massMeasurements.Add(MassUnits.t);
                    _massMeasurements.Add(MassUnits.mg);
                    _massMeasurements.Add(MassUnits.cg);
                    _massMeasurements.Add(MassUnits.dg);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Cuts the six units of 266 down to four at random while keeping the image's unit. It then
        /// finds that unit's position and labels every option with the image's mass in that slot's
        /// unit.
        /// </summary>
        private void LogicVariation266()
        {
            MassUnits randomMass = _massMeasurements[Random.Range(0, _massMeasurements.Count)];
            // numReducer is fixed before the loop (6 - 4 = 2 removals); each draw is redone until
            // it is not the image's unit, so the correct unit always survives.
            for (int i = 0, numReducer = _massMeasurements.Count - NUM_OPTIONS; i < numReducer; i++)
            {
                randomMass = _massMeasurements[Random.Range(0, _massMeasurements.Count)];
                while (randomMass == _temporalMeasureImage._massUnit)
                {
                    randomMass = _massMeasurements[Random.Range(0, _massMeasurements.Count)];
                }
                // Units in 266 are all distinct, so each Remove deletes exactly one slot.
                _massMeasurements.Remove(randomMass);
            }

            // For example, remaining slots [g, t, mg, dg] with an image in t give _correctBox 2.
            for (int i = 0; i < _massMeasurements.Count; i++)
            {
                if (_massMeasurements[i] == _temporalMeasureImage._massUnit)
                {
                    _correctBox = i + 1;
                }
            }

            _statement._OP1Text = _temporalMeasureImage._mass + " " + UtilFunctions.GetStringMassUnit(_massMeasurements[0], _temporalMeasureImage._mass);
            _statement._OP2Text = _temporalMeasureImage._mass + " " + UtilFunctions.GetStringMassUnit(_massMeasurements[1], _temporalMeasureImage._mass);
            _statement._OP3Text = _temporalMeasureImage._mass + " " + UtilFunctions.GetStringMassUnit(_massMeasurements[2], _temporalMeasureImage._mass);
            _statement._OP4Text = _temporalMeasureImage._mass + " " + UtilFunctions.GetStringMassUnit(_massMeasurements[3], _temporalMeasureImage._mass);
        }

        /// <summary>
        /// Only the first three slots are scanned, so the correct answer is always among options 1
        /// to 3, even when the random fourth slot repeats the image's unit.
        /// </summary>
        private void LogicVariation265()
        {
            for (int i = 0; i < _massMeasurements.Count - 1; i++)
            {
                if (_massMeasurements[i] == _temporalMeasureImage._massUnit)
                {
                    _correctBox = i + 1;
                }
            }

            _statement._OP1Text = _temporalMeasureImage._mass + " " + UtilFunctions.GetStringMassUnit(_massMeasurements[0], _temporalMeasureImage._mass);
            _statement._OP2Text = _temporalMeasureImage._mass + " " + UtilFunctions.GetStringMassUnit(_massMeasurements[1], _temporalMeasureImage._mass);
            _statement._OP3Text = _temporalMeasureImage._mass + " " + UtilFunctions.GetStringMassUnit(_massMeasurements[2], _temporalMeasureImage._mass);
            // A 0 is appended to the mass string here, so a mass of 5 reads as 50 in that slot's
            // unit.
            _statement._OP4Text = _temporalMeasureImage._mass + "0 " + UtilFunctions.GetStringMassUnit(_massMeasurements[3], _temporalMeasureImage._mass);
        }

        /// <summary>
        /// In 263 the image mass is scaled by four powers of ten, all in kg. In 264 the options are
        /// the mass and ten times the mass, in g and in kg. The correct slot is the one whose unit
        /// and value both equal the image's.
        /// </summary>
        private void LogicVariation263And264()
        {
            int[] newMassCorrections = new int[NUM_OPTIONS];
            if (_variation == 263)
            {
                float exponent = 0;

                // The exponent is chosen by magnitude; for example, mass 7 uses 1 and yields 7,
                // 70, 700 and 7000, so the unscaled mass sits in slot 1.
                if (_temporalMeasureImage._mass < 10)
                {
                    exponent = 1;
                }
                else if (_temporalMeasureImage._mass < 100)
                {
                    exponent = .1f;
                }
                else if (_temporalMeasureImage._mass < 1000)
                {
                    exponent = .01f;
                }
                else
                {
                    exponent = .001f;
                }

                newMassCorrections[0] = (int)Mathf.Ceil(_temporalMeasureImage._mass * (exponent));
                newMassCorrections[1] = (int)Mathf.Ceil(_temporalMeasureImage._mass * (exponent * 10));
                newMassCorrections[2] = (int)Mathf.Ceil(_temporalMeasureImage._mass * (exponent * 100));
                newMassCorrections[3] = (int)Mathf.Ceil(_temporalMeasureImage._mass * (exponent * 1000));
            }
            else
            {
                newMassCorrections[0] = _temporalMeasureImage._mass;
                // With slots g, g, kg, kg this fills [mass, 10·mass, mass, 10·mass]. For example,
                // mass 5 gives 5 g, 50 g, 5 kg and 50 kg; a g image is correct in box 1 and a kg
                // image in box 3.
                for (int i = 0; i < newMassCorrections.Length; i += 2)
                {
                    newMassCorrections[i] = _temporalMeasureImage._mass;
                    newMassCorrections[i + 1] = _temporalMeasureImage._mass * ((int)Mathf.Pow(10, 1));
                }
            }

            for (int i = 0; i < _massMeasurements.Count; i++)
            {
                // Both unit and value must match, so in 264 the tenfold slot with the same unit is
                // never chosen.
                if (_massMeasurements[i] == _temporalMeasureImage._massUnit && newMassCorrections[i] == _temporalMeasureImage._mass)
                {
                    _correctBox = i + 1;
                }
            }

            // Unlike 265 and 266, each option passes its own value to GetStringMassUnit rather
            // than the image mass.
            _statement._OP1Text = newMassCorrections[0] + " " + UtilFunctions.GetStringMassUnit(_massMeasurements[0], newMassCorrections[0]);
            _statement._OP2Text = newMassCorrections[1] + " " + UtilFunctions.GetStringMassUnit(_massMeasurements[1], newMassCorrections[1]);
            _statement._OP3Text = newMassCorrections[2] + " " + UtilFunctions.GetStringMassUnit(_massMeasurements[2], newMassCorrections[2]);
            _statement._OP4Text = newMassCorrections[3] + " " + UtilFunctions.GetStringMassUnit(_massMeasurements[3], newMassCorrections[3]);
        }

        /// <summary>
        /// Restores the grid scale enlarged in GenerateVariation before the base reset runs.
        /// </summary>
        public override void ResetStatement()
        {
            Dependencies.MotorController.AllButtonsActivated();
            Dependencies.Resources.GridLayout.transform.localScale = Vector3.one;
            base.ResetStatement();
        }
    }
}
