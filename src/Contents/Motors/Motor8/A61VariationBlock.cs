/*
 * Runs a multiplication-table exercise. Each round picks an operation from the tables selected by
 * VariationId and spreads the digits of both operands and the product over random balls. It also
 * records for each ball the goal its digit belongs to, which Help uses to animate a hint. Goals 0
 * and 1 take the operands, and goals 2 and 3 take the product's digits. _operations shrinks after
 * correct answers through OnResultCheckedCallback and is refilled once it is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Contents.Tools;

namespace Contents.Motors.Motor8
{
    public class A61VariationBlock : M8VariationBlock
    {
        /// <summary>
        /// Variation id to the tables drilled: 510..517 one table each, 518 tables 2 to 9.
        /// </summary>
        private Dictionary<int, int[]> _variationsInfo = new Dictionary<int, int[]>{
            {510, new int [] {2}} ,
            {511, new int [] {5}} ,
            {512, new int [] {4}} ,
            {513, new int [] {8}} ,
            {514, new int [] {3}} ,
            {515, new int [] {6}} ,
            {516, new int [] {9}} ,
            {517, new int [] {7}} ,
            {518, new int [] {2, 3, 4, 5 , 6, 7, 8, 9}}
        };
        
        private const int MAX_TABLES_MULTIPLIER = 9;
        private const int MIN_TABLES_MULTIPLIER = 2;

        private List<MultiplicationTables.Operation> _operations;
        private MultiplicationTables.Operation _currentOperation;
        private MultiplicationTables _tables;

        protected override void InitVariation()
        {
            Dependencies.MotorController.Balls = Balls = Dependencies.Resources.A61ActivityPanel.Draggables;
            Dependencies.MotorController.Goals = Goals = Dependencies.Resources.A61ActivityPanel.Goals;
            Dependencies.MotorController.OnResultChecked += OnResultCheckedCallback;
            Dependencies.Resources.A61ActivityPanel.gameObject.SetActive(true);

            _tables = new MultiplicationTables();
            _tables.GenerateTables(MAX_TABLES_MULTIPLIER + 1, MAX_TABLES_MULTIPLIER);
        }
        
        protected override void SetVariation()
        {
            // Refills when the pool is missing or spent, so the random pick below always has an
            // entry.
            if (_operations == null || _operations.Count == 0)
            {
                ReloadOperations();
            }
            Dependencies.MotorController.SetStatementText("S556");

            _currentOperation = _operations[Random.Range(0, _operations.Count)];

            // situamos en una lista número y resultado
            int[] numbers = { _currentOperation.Operand1, _currentOperation.Operand2, _currentOperation.Result };
            string number;

            List<int> valuesInBalls = new List<int>(); //values between 0-9
            // ponemos en una lista desordenada de las posiciones de cada número en las esferas de arrastre
            // por lo tanto, se completarán de forma random y podrán caer en cualquier balón
            for(int i = 0; i < numbers.Length; i++)
            {
                number = numbers[i].ToString();
                // Each digit takes a random entry of _rndOriginPositions, which is consumed, so no
                // two digits share a ball. For 9 * 8 = 72, the digits 9, 8, 7 and 2 land on random
                // balls and valuesInBalls becomes [9, 8, 7, 2], matching goals 0 to 3.
                if(number.Length == 1)
                {
                    var rundIndex = Random.Range(0, _rndOriginPositions.Count);
                    Balls[_rndOriginPositions[rundIndex]].Text.text = number;
                    _rndOriginPositions.RemoveAt(rundIndex);

                    valuesInBalls.Add(numbers[i]);
                }
                else
                {
                    for(int j = 0; j < number.Length; j++)
                    {
                        var rundIndex = Random.Range(0, _rndOriginPositions.Count);

                        Balls[_rndOriginPositions[rundIndex]].Text.text = number[j].ToString();
                        _rndOriginPositions.RemoveAt(rundIndex);

                        valuesInBalls.Add(int.Parse(number[j].ToString()));
                        i++;
                    }
                }
            }
            // desactivamos balones sobrantes
            if(_rndOriginPositions.Count > 0)
            {
                // Only the first leftover position is hidden, together with the last goal, the
                // product's units slot.
                Balls[_rndOriginPositions[0]].gameObject.SetActive(false);
                Goals[Goals.Count-1].gameObject.SetActive(false);
            }

            // colocamos los predefinidos
            for(int i = 0; i < valuesInBalls.Count; i++)
            {
                // Digit i belongs to goal i, and the first active ball showing it with no
                // predefined goal yet takes that goal. Repeated digits therefore go to different
                // balls: 6 * 6 = 36 gives [6, 6, 3, 6], and the three 6 balls take goals 0, 1 and
                // 3 in ball order.
                for(int j = 0; j < Balls.Count; j++)
                {
                    if(Balls[j].PredefinedGoalCase == null && Balls[j].gameObject.activeSelf)
                    {
                        if(Balls[j].Text.text == valuesInBalls[i].ToString())
                        {
                            Balls[j].PredefinedGoalCase = Goals[i];
                            break;
                        }
                    }
                }
            }
            Dependencies.MotorController.LaunchTutorial();
        }
        
        protected override bool IsValidResult()
        {
            // Numero(9) * Multiplicador(8) = Operador(72)         Respuesta(72)
            // goal[0] * goal[1] = goal[2]goal[3]?                  

            // En caso de un sólo digito, el goal[3] está desactivado y no se suma
            int operand1 = int.Parse(Goals[0].ObjectFilling.gameObject.GetComponent<DraggCaseText>().Text.text);
            int operand2 = int.Parse(Goals[1].ObjectFilling.gameObject.GetComponent<DraggCaseText>().Text.text);
            // Goals 0 to 2 must hold parseable text. When goal 3 is shown, goal 2 is the tens
            // digit: 7 and 2 give 7 * 10 + 2 = 72.
            int result = int.Parse(Goals[2].ObjectFilling.gameObject.GetComponent<DraggCaseText>().Text.text);
            int additionalNumber;
            
            if (Goals[3].gameObject.activeSelf && int.TryParse(Goals[3].ObjectFilling.gameObject.GetComponent<DraggCaseText>().Text.text, out additionalNumber))
            {
                result = result * 10 + additionalNumber;
            }
            
            return (operand1 * operand2 == result);
        }
        
        public override void Help(bool calledByHelper)
        {
            base.Help(calledByHelper);

            // Si no está metido el primer o segundo número
            // y además tenemos asignado un predefinido del goal correspondiente
            // tutorizamos la acción a hacer
            Motor8Controller motor8 = Dependencies.MotorController;
            bool helpShowed = false;
            if (motor8.CurrentStep == 1 || motor8.CurrentStep == 2)
            {
                for(int i = 0; i < Balls.Count; i++)
                {
                    if(Balls[i].gameObject.activeSelf == true && Balls[i].IsLocked == false && Balls[i].CurrentGoalCase == null && Balls[i].PredefinedGoalCase != null)
                    {
                        Dependencies.Resources.Tutorial.StartAnimation(Balls[i].gameObject, Balls[i].PredefinedGoalCase.gameObject, false);
                        helpShowed = true;
                        break;
                    }
                }
            }

            // si aun no ha salido ninguna ayuda y tenemos activo el boton de submit hay que desbloquear el botón
            if (!helpShowed && motor8.SubmitButton.IsLocked)
            {
                motor8.SubmitButton.Unlock();
            }
        }

        private void ReloadOperations()
        {
            _operations = _tables.GetAllOperationsFromTables(_variationsInfo[VariationId], MIN_TABLES_MULTIPLIER);
        }

        /// <summary>
        /// An operation is dropped only after a correct answer while CurrentStep is 0, and the pool
        /// is reloaded as soon as it empties.
        /// </summary>
        private void OnResultCheckedCallback(bool lastResult)
        {
            if (lastResult && Dependencies.MotorController.CurrentStep == 0){
                _operations.Remove(_currentOperation);
                if (_operations.Count == 0)
                {
                    ReloadOperations();
                }
            }
        }

        /// <summary>
        /// Removes the handler added in InitVariation.
        /// </summary>
        private void OnDestroy()
        {
            Dependencies.MotorController.OnResultChecked -= OnResultCheckedCallback;
        }
    }
}
