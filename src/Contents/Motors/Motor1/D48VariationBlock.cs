/*
 * Builds a four-choice angle question for ids 448 and 449. It draws four distinct multiples of a
 * per-id base angle, sorts them as button labels, picks one as the answer, and animates an angle
 * toward it. The constructor fills the per-id table of base angles and multiplier limits.
 * GenerateVariation subscribes OnButtonsFinished to the animation queue's all-finished event, so
 * the sweep starts only once all queued animations end. ResetStatement unsubscribes it, and must
 * run between statements or the handler would be added twice.
 */
using Contents.Motors.Commons;
using UnityEngine;
using System.Collections.Generic;

namespace Contents.Motors.Motor1
{
    public class D48VariationBlock : VariationBlockM1
    {
        private int _variationId;

        private const int TOTAL_BUTTONS = 4;

        private Angle _angle;
        private float _desiredAngle;

        private readonly Dictionary<int, D48VariationValues> VARIATION_VALUES;

        #region abstract methods
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            var gridLayoutGroup = Dependencies.Resources.GridLayoutGroup;
            gridLayoutGroup.spacing = new Vector2(300f, 0);

            Dependencies.MotorController.SetStatementText("S3989");

            Dependencies.MotorController.SetTextSize(80, 100);

            // int.Parse throws on a non-numeric id, and an id missing from VARIATION_VALUES throws
            // when the table is indexed below.
            _variationId = int.Parse(variationId);

            List<int> generatedNumbers = new List<int>();
            for (int i = 0; i < TOTAL_BUTTONS; i++)
            {
                D48VariationValues variationConfiguration = VARIATION_VALUES[_variationId];
                int min = variationConfiguration.AngleValues[Random.Range(0, variationConfiguration.AngleValues.Length)];
                
                // Random.Range with ints excludes the maximum, so the multiplier runs from 1 to
                // MaxMultiplier − 1, e.g. 1 to 8 for id 448, giving 30 to 240 or 45 to 360.
                int mult = Random.Range(1, VARIATION_VALUES[_variationId].MaxMultiplier);
                int number = min * mult;

                if (!generatedNumbers.Contains(number))
                {
                    generatedNumbers.Add(number);
                }
                else
                {
                    // A duplicate value repeats this slot, so the loop only ends with four
                    // distinct numbers.
                    i--;
                }
            }

            // Sorting puts the labels in ascending order; the answer's button is then found by
            // position with IndexOf.
            generatedNumbers.Sort();

            int correctValue = generatedNumbers[Random.Range(0, generatedNumbers.Count)];

            // Draws a separate angle at the correct value, flagged through SetReference(true,
            // false).
            Angle angle = Dependencies.AngleGenerator.GenerateAngles(
                new int[]{correctValue}, Dependencies.Resources.GridLayout.gameObject)[0];
            angle.SetReference(true, false);

            // new int[1] holds a single 0, so one angle starts at zero and is later swept to the
            // answer by OnButtonsFinished.
            Angle[] angles = Dependencies.AngleGenerator.GenerateAngles(new int[1], Dependencies.Resources.GridLayout.gameObject);

            foreach (var angler in angles)
            {
                angler.InstantiateObject(Dependencies.Resources.Dodecagon, Vector2.one);
            }

            statement._OP1Text = $"{generatedNumbers[0]}°";
            statement._OP2Text = $"{generatedNumbers[1]}°";
            statement._OP3Text = $"{generatedNumbers[2]}°";
            statement._OP4Text = $"{generatedNumbers[3]}°";

            // IndexOf is 0-based, so 1 is added to match the OP1 to OP4 numbering.
            int correctOp = generatedNumbers.IndexOf(correctValue) + 1;

            switch (correctOp)
            {
                case 1:
                    statement._OP1Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
                case 2:
                    statement._OP2Correcta = true;
                    statement._OP1EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
                case 3:
                    statement._OP3Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP4EsDescarta = true;
                    break;
                case 4:
                    statement._OP4Correcta = true;
                    statement._OP2EsDescarta = true;   
                    statement._OP3EsDescarta = true;   
                    break;
            }

            // Kept in fields so the event handler can animate this angle once the buttons have
            // appeared.
            _angle = angles[0];
            _desiredAngle = correctValue;
            _angle.SetReference(true, true);
            AnimationsQueueController.Instance.OnAllAnimationsFinished +=
                OnButtonsFinished;

            return statement;
        }   

        public override void ResetStatement()
        {
            Dependencies.MotorController.AllButtonsActivated();

            Dependencies.Resources.GridLayoutGroup.spacing = Vector2.one * 25f;

            AnimationsQueueController.Instance.OnAllAnimationsFinished -=
                OnButtonsFinished;
            base.ResetStatement();
        }

        //Once the buttons have finished to show up then we show the angle
        private void OnButtonsFinished()
        {
            float currentBaseAngle = 90; //Angle sheet says that the initial angle is always pointing towards 90°
            // Sweep speed scales with the target, e.g. 180° gives a factor of 180 / 90 = 2, so
            // larger angles animate faster.
            float speedFactor = _desiredAngle / currentBaseAngle;
            _angle.LerpToAngle(_desiredAngle, speedFactor);
        }
        #endregion abstract methods

        public D48VariationBlock()
        {
            // -1 marks that no target angle has been set yet.
            _desiredAngle = -1;
            // Per id: the maximum multiplier (exclusive) and the base angles to multiply; id 449
            // gives multiples of 15 from 15 to 360.
            VARIATION_VALUES = new Dictionary<int, D48VariationValues>()
            {
                { 448, new D48VariationValues(9, new []{ 30, 45 })},
                { 449, new D48VariationValues(25, new [] { 15 })}
            };
        }

        private struct D48VariationValues
        {
            public int MaxMultiplier { get; private set; }
            public int[] AngleValues { get; private set; }
            public D48VariationValues(int maxMultiplier, int[] angleValues)
            {
                MaxMultiplier = maxMultiplier;
                AngleValues = angleValues;
            }
        }
    }
}
