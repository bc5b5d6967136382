/*
 * Builds a statement for variations 176 to 178, where an analog clock shows a generated time and
 * the player picks its text among four different times. NumberGenerator is switched to the
 * hour-range mode with a parameter string per variation. Its first result sets both the clock and
 * the correct option, and three more distinct results become distractors. After some minute texts
 * are padded, a draw-and-remove shuffle places the times on the buttons and records where the
 * clock's time landed. Any clock left from a previous statement is destroyed first.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Contents.Motors.Motor1
{
    public class D12VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            var item = new Motor1Controller.Statement();

            // D12 Ubicar copias de la hora en las posiciones del reloj
            if (variationId == "176" || variationId == "177" || variationId == "178")
            {
                if (MotorController.NewSpriteObject)
                {
                    Object.Destroy(MotorController.NewSpriteObject);
                }

                bool isCorrect = false;
                int correctOp = 0;

                MotorController.SetTextSize(75, 100);

                NumberGenerator._parameterType = NumberGenerator.ParameterType.HourRange;
                var times = new List<string>();
                MotorController.SetStatementText("S886");

                if (variationId == "176") { NumberGenerator._parameters = string.Format("1-1-12-0-0-1"); }
                if (variationId == "177") { NumberGenerator._parameters = string.Format("1-1-12-0-30-15"); }
                if (variationId == "178") { NumberGenerator._parameters = string.Format("1-1-12-0-59-5"); }
                // Generate returns an array and only entry 0 is used; it is split at ':' into the
                // hour and minute fed to the clock.
                var time = (string[])NumberGenerator.Generate();
                var splittedResult = time[0].Split(':');

                times.Add(time[0]);

                int iterationCounter = 1;
                // Repeats until four different time texts exist, so the variation's parameters
                // must allow at least four distinct times or the loop never ends.
                while (times.Count < 4)
                {
                    var newTime = ((string[])NumberGenerator.Generate())[0];
                    if (!times.Contains(newTime))
                    {
                        times.Add(newTime);
                    }
                    iterationCounter++;
                }

                // Created under the grid's parent, so localPosition (0,25,20) is measured there.
                // Assigning transform.parent afterwards keeps the world position while moving the
                // clock into PrefabContainer.
                MotorController.NewSpriteObject =
                    GameObject.Instantiate(
                        Resources.Clock,
                        MotorController.transform.position,
                        Quaternion.identity,
                        Resources.GridLayout.transform.parent);

                MotorController.NewSpriteObject.transform.localScale = new Vector3(6, 6, 6);

                // The clock reads the parsed values before the minute texts are padded below, so
                // the padding cannot affect it.
                MotorController.NewSpriteObject.GetComponent<Clock>().Set(int.Parse(splittedResult[0]), int.Parse(splittedResult[1]));
                MotorController.NewSpriteObject.GetComponent<RectTransform>().localPosition = new Vector3(0, 25, 20);
                MotorController.NewSpriteObject.transform.parent = Resources.PrefabContainer.transform;

                // A minute of 0 gets a trailing '0' and a minute of 5 gets a leading '0', so 3:0
                // becomes 3:00 and 3:5 becomes 3:05. Other minutes are left as they are.
                for (int i = 0; i < 4; i++)
                {
                    int valMinute = int.Parse(times[i].Split(':')[1]);

                    if (valMinute == 0)
                    {
                        times[i] += "0";
                    }
                    else if (valMinute == 5)
                    {
                        times[i] = string.Format("{0}:0{1}", times[i].Split(':')[0], times[i].Split(':')[1]);
                    }
                }

                // times[0] is the clock's time and stays at index 0 until drawn, so the first draw
                // of 0 sets correctOp. If index 0 is never drawn earlier, the last draw has only
                // it left and it becomes button 4.
                int option = 0;
                option = Random.Range(0, times.Count);

                if (!isCorrect && option == 0)
                {
                    correctOp = 1;
                    isCorrect = true;
                }
                item._OP1Text = times[option];
                times.RemoveAt(option);

                option = Random.Range(0, times.Count);

                if (!isCorrect && option == 0)
                {
                    correctOp = 2;
                    isCorrect = true;
                }
                item._OP2Text = times[option];
                times.RemoveAt(option);

                option = Random.Range(0, times.Count);

                if (!isCorrect && option == 0)
                {
                    correctOp = 3;
                    isCorrect = true;
                }
                item._OP3Text = times[option];
                times.RemoveAt(option);

                option = Random.Range(0, times.Count);

                if (!isCorrect && option == 0)
                {
                    correctOp = 4;
                    isCorrect = true;
                }
                item._OP4Text = times[option];
                times.RemoveAt(option);

                // Two other buttons get the EsDescarta flag: buttons 2 and 4 when button 3 is
                // correct, otherwise two of buttons 1 to 3.
                switch (correctOp)
                {
                    case 1: item._OP1Correcta = true; item._OP2EsDescarta = true; item._OP3EsDescarta = true; break;
                    case 2: item._OP2Correcta = true; item._OP1EsDescarta = true; item._OP3EsDescarta = true; break;
                    case 3: item._OP3Correcta = true; item._OP2EsDescarta = true; item._OP4EsDescarta = true; break;
                    case 4: item._OP4Correcta = true; item._OP2EsDescarta = true; item._OP3EsDescarta = true; break;
                }
            }
            return item;
        }
        /// <summary>
        /// Buttons are re-enabled before the base class resets the statement.
        /// </summary>
        public override void ResetStatement()
        {
            MotorController.AllButtonsActivated();
            base.ResetStatement();
        }
    }
}
