/*
 * Builds a time-unit statement for variations 280 to 283: an image showing a duration is
 * displayed, and the four options repeat its number with different units, only one of which is the
 * image's. The candidate unit list grows with the variation and is trimmed to the button count
 * while keeping the right unit; its order then fixes which button is correct. ResetStatement
 * records the shown image's id in a queue of the last five, which GenerateVariation avoids on its
 * next pick.
 */
using Contents.Motors.Commons;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

namespace Contents.Motors.Motor1
{
    public class D36VariationBlock : VariationBlockM1
    {
        /// <summary>
        /// Ids of up to five recent images; filled only by HandleRandomQueue during ResetStatement.
        /// </summary>
        private Queue<string> _previousStatementImages = new Queue<string>();
        private MeasureImageGenerator.TimeMeasureImageType _statementImage;

        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            var statement = new Motor1Controller.Statement();
            if (variationId == "280" || variationId == "281" || variationId == "282" || variationId == "283")
            {
                Dependencies.MotorController.SetStatementText("S915");
                Dependencies.MotorController.ButtonsTextLowerCase();
                Dependencies.MotorController.SetTextSize(40, 100);

                Dependencies.Resources.ImageVariationContainer.gameObject.SetActive(true);
                Dependencies.Resources.ImageVariationContainer.rectTransform.sizeDelta = new Vector2(250, 150);

                List<TimeUnits> units = new List<TimeUnits>();
                units.Add(TimeUnits.h);
                units.Add(TimeUnits.day);
                units.Add(TimeUnits.week);
                units.Add(TimeUnits.month);
                units.Add(TimeUnits.year);
                // 280 has 5 units, 281 adds min (6), 282 adds s (7) and 283 adds century (8).
                if (variationId == "281" || variationId == "282" || variationId == "283") units.Add(TimeUnits.min);
                if (variationId == "282" || variationId == "283") units.Add(TimeUnits.s);
                // The pick below retries until the image id is not in the recent queue, so at
                // least one image outside the queue must exist for these units.
                if (variationId == "283") units.Add(TimeUnits.century);

                // Toma una foto al azar que no este en la lista de las n anteriores
                do
                    _statementImage = Dependencies.MeasureImageGenerator.GetImageTimeUnit(units[Random.Range(0, units.Count)]);
                while (_previousStatementImages.Contains(_statementImage._id));

                Dependencies.Resources.ImageVariationContainer.sprite = _statementImage._image;
                TimeUnits randomUnit = TimeUnits.s;
                int correctOption;
                { // Esta seccion de codigo elimina tantos elementos de la lista como el numero de botones
                    // With four buttons this removes 1 to 4 units (for example 283: 8 - 4 = 4),
                    // and redraws avoid the image's unit so it always remains. The option texts
                    // below read indices 0 to 3, so at least four units must remain.
                    int diminisher = units.Count - Dependencies.Resources.ButtonComponents.Length;
                    for (int i = 0; i < diminisher; i++)
                    {
                        randomUnit = units[Random.Range(0, units.Count)];
                        while (randomUnit == _statementImage._timeUnit)
                        {
                            randomUnit = units[Random.Range(0, units.Count)];
                        }
                        units.Remove(randomUnit);
                    }
                }

                {// Esta seccion de codigo elige la respuesta correcta
                    // Stays 1 only if the image's unit is not in the remaining list; for example,
                    // units [h, day, month, year] with a day image give 2.
                    correctOption = 1;
                    for (int i = 0; i < units.Count; i++)
                    {
                        if (units[i] == _statementImage._timeUnit)
                        {
                            correctOption = (i + 1);
                        }
                    }
                }
                statement._OP1Text = _statementImage._time + " " + UtilFunctions.GetStringTimeUnit(units[0], _statementImage._time);
                statement._OP2Text = _statementImage._time + " " + UtilFunctions.GetStringTimeUnit(units[1], _statementImage._time);
                statement._OP3Text = _statementImage._time + " " + UtilFunctions.GetStringTimeUnit(units[2], _statementImage._time);
                statement._OP4Text = _statementImage._time + " " + UtilFunctions.GetStringTimeUnit(units[3], _statementImage._time);

                // The correct option is flagged Correcta and two others are flagged EsDescarta.
                switch (correctOption)
                {
                    case 1:
                        statement._OP1Correcta = statement._OP2EsDescarta = statement._OP3EsDescarta = true;
                        break;

                    case 2:
                        statement._OP2Correcta = statement._OP1EsDescarta = statement._OP3EsDescarta = true;
                        break;

                    case 3:
                        statement._OP3Correcta = statement._OP2EsDescarta = statement._OP4EsDescarta = true;
                        break;

                    case 4:
                        statement._OP4Correcta = statement._OP2EsDescarta = statement._OP3EsDescarta = true;
                        break;
                }
            }
            return statement;
        }

        /// <summary>
        /// Records the shown image before reactivating the buttons; it must run once per statement
        /// for the repeat avoidance to work.
        /// </summary>
        public override void ResetStatement()
        {
            HandleRandomQueue();
            Dependencies.MotorController.AllButtonsActivated();
        }

        private void HandleRandomQueue()
        {
            // Keeps at most five ids: at five, the oldest is dropped before the new one is added.
            if (_previousStatementImages.Count >= 5)
            {
                _previousStatementImages.Dequeue();
                _previousStatementImages.Enqueue(_statementImage._id);
            }
            else
            {
                _previousStatementImages.Enqueue(_statementImage._id);
            }
        }
    }
}
