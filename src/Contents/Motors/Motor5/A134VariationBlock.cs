/*
 * Builds sorting statements whose cards show decimal numbers; the numeric variation id chooses the
 * card count and how the numbers are drawn. GenerateVariation sets per-statement fixed values,
 * draws distinct card numbers, sorts them ascending, reverses them at random and writes each one
 * as box text, then clears its lists. RandomCardNumberByVariation adds an integer part to a
 * decimal part and rounds to _maxNumCyphers places, overwriting that field on every call. For 563
 * and 566 it picks a generation case through UnusedRandom, so the cards of one statement come from
 * different cases.
 */
using System.Collections.Generic;
using Core.EventManager;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

namespace Contents.Motors.Motor5
{
    public class A134VariationBlock : M5VariationBlock
    {
        //Sección de configuraciones
        private List<float> _cardsNumbers = new List<float>(); //números de cada carta
        /// <summary>
        /// Records the cases UnusedRandom has already used for the current statement. When a number
        /// turns out to be a duplicate, SetCardNumbersByVariation pops the last case so it can be
        /// drawn again.
        /// </summary>
        private List<int> _usedRandomDecimals = new List<int>();
        /// <summary>
        /// Sets the decimal places for both rounding and box text. Each drawn number overwrites it,
        /// so variations 559 to 562, 564 and 565, which set one value per variation, format with
        /// that value.
        /// </summary>
        private int _maxNumCyphers = 1; //Cantidad de cifras decimales de los números de las cartas

        private int _variation;

        //variables para ir configurando las cartas de cada variación
        private float _fixedN;
        /// <summary>
        /// These values are shared by all numbers of one statement. _fixedN is the common integer
        /// part, which in 561 also carries a tenth. _fixedM is a tenths digit from 1 to 8 used by
        /// 563 and 566. _fixedVars holds the decimal depths for the cases of 566.
        /// </summary>
        private int _fixedM;
        private int[] _fixedVars;
        
        protected override Motor5Controller.Statement GenerateVariation(string variation)
        {
            // int.Parse throws on a non-numeric id, and the manager's catch turns that into a null
            // statement.
            _variation = int.Parse(variation);

            var statement = new Motor5Controller.Statement();

            int numCards;
            // 563 has three generation cases and three cards, so every card gets its own case; the
            // other variations use five cards.
            if (_variation == 563)
            {
                numCards = 3; //cantidad de cartas se indica aqui
            }
            else
            {
                numCards = 5; //cantidad de cartas se indica aqui
            }

            statement._boxes = new Motor5Controller.SortingBox[numCards];
            
            SetFixedValuesByVariation();
            SetCardNumbersByVariation(numCards);
            // Sorts ascending first, so a later Reverse gives descending order.
            _cardsNumbers.Sort();
            
            // Random.value lies between 0 and 1, so each direction is picked about half the time.
            bool reverse = Random.value > 0.5f;
            if (reverse)
            {
                _cardsNumbers.Reverse();
                Dependencies.MotorController.SetStatementText("S3933");
            }
            else
            {
                Dependencies.MotorController.SetStatementText("S3932");
            }

            // reverse is true exactly when the cards are in descending order.
            Dependencies.Resources.SetComparision(reverse);

            // 563 and 566 mix numbers with different decimal counts, so they skip _maxNumCyphers,
            // which holds only the last drawn number's places.
            if (_variation == 563 || _variation == 566)
            {
                //Setea cada carta con el número respectivo
                for (int i = 0; i < numCards; i++)
                {
                    statement._boxes[i]._text =
                        UtilFunctions.NumberToString(_cardsNumbers[i]);
                }
            }
            else
            {
                //Setea cada carta con el número respectivo
                for (int i = 0; i < numCards; i++)
                {
                    statement._boxes[i]._text =
                        UtilFunctions.NumberToString(_cardsNumbers[i], _maxNumCyphers);
                }
            }

            // Runs after the text is already in the boxes. The base wrapper also resets before
            // generating, so numbers never carry over between statements.
            ResetVariation();

            return statement;
        }

        /// <summary>
        /// 559 and 562 fix a whole number from 0 to 9; 561 adds a tenth, so draws of 3 and 7 give
        /// 3.7. 563 and 566 also fix _fixedM from 1 to 8, since Range excludes 9. Any other
        /// variation sets nothing here.
        /// </summary>
        private void SetFixedValuesByVariation()
        {
            switch (_variation)
            {
                case 559:
                    _fixedN = Random.Range(0, 10);
                    break;
                case 561:
                    _fixedN = Random.Range(0, 10) + Random.Range(0, 10) / 10f;
                    break;
                
                case 562:
                    _fixedN = Random.Range(0, 10);
                    break;
                
                case 563:
                    _fixedN = Random.Range(0, 10);
                    _fixedM = Random.Range(1, 9);
                    break;
                
                case 566:
                    _fixedN = Random.Range(0, 10);
                    _fixedM = Random.Range(1, 9);
                    _fixedVars = new int[5];
                    _fixedVars[0] = Random.Range(1, 4);
                    // Keeps _fixedVars[1] below _fixedVars[0]: with [0] = 3 it is 1 or 2.
                    _fixedVars[1] = Random.Range(1, _fixedVars[0]);
                    _fixedVars[2] = Random.Range(1, 4);
                    _fixedVars[3] = Random.Range(1, 4);
                    _fixedVars[4] = Random.Range(1, 4);
                    break;
            }
        }

        /// <summary>
        /// Adds numCards distinct numbers to _cardsNumbers, redrawing any value already present. A
        /// variation outside both case groups adds nothing.
        /// </summary>
        private void SetCardNumbersByVariation(int numCards)
        {
            float number;
            switch (_variation) //establece cada valor de variante ej: 559 se casa con el case 559
            {
                case 559:
                case 560:
                case 561:
                case 562:
                case 564:
                case 565:
                    //genera un total de numCards valores distintos
                    for (int i = 0; i < numCards; i++)
                    {
                        do
                        {
                            number = RandomCardNumberByVariation();
                        } while (_cardsNumbers.Contains(number)); //no puede repetir números
                        _cardsNumbers.Add(number);
                    }

                    break;
                
                case 563:
                case 566:
                    for (int i = 0; i < numCards; i++)
                    {
                        do
                        {
                            number = RandomCardNumberByVariation();
                            // A duplicate frees the case just used, so the redraw may pick it
                            // again. Without this, UnusedRandom could run out of cases before
                            // every card is filled.
                            if (_cardsNumbers.Contains(number))
                                _usedRandomDecimals.RemoveAt(_usedRandomDecimals.Count - 1);
                        } while (_cardsNumbers.Contains(number));

                        _cardsNumbers.Add(number);
                    }

                    break;
            }
        }

        /// <summary>
        /// 559 with _fixedN 4 and a draw of 3 gives 4 + 0.3 = 4.3, rounded to one place.
        /// </summary>
        private float RandomCardNumberByVariation()
        {
            // An unlisted variation keeps both parts at -1 and returns their sum.
            float positiveNumber = -1; //En caso que la variación esperada no exista
            float decimalNumber = positiveNumber;

            switch (_variation)
            {
                case 559: //9, 0.1 = un decimal, positiveNumber fijo, decimalNumber random de 0.1 a 0.9
                    positiveNumber = _fixedN;
                    decimalNumber = Random.Range(1, 10) / 10f;
                    _maxNumCyphers = 1;
                    break;
                case 560: //3, 0.7 = un decimal, positiveNumber random, decimalNumber random de 0.1 a 0.9
                    positiveNumber = Random.Range(0, 10);
                    decimalNumber = Random.Range(1, 10) / 10f;
                    _maxNumCyphers = 1;
                    break;
                case 561: //5, 0.1 = dos decimales, positiveNumber fijo, decimalNumber random de 0.01 a 0.09
                    positiveNumber = _fixedN;
                    // With _fixedN 3.7 and a draw of 5, this gives 3.7 + 0.05 = 3.75.
                    decimalNumber = Random.Range(1, 10) / 100f;
                    _maxNumCyphers = 2;
                    break;
                case 562: //4, 0.28 = dos decimales, positiveNumber fijo, decimalNumber random de 0.00 a 0.99
                    positiveNumber = _fixedN;
                    decimalNumber = Random.Range(0, 100) / 100f;
                    _maxNumCyphers = 2;
                    break;
                case 563:
                    positiveNumber = _fixedN; //fijamos un número positivo

                    // There are three cases (1 to 3): integer only, the fixed tenth plus a
                    // hundredth (_fixedM 4 and a draw of 6 give 0.46), or a tenth above _fixedM.
                    var randomCase = UnusedRandom(1, 4);
                    switch (randomCase)
                    {
                        case 1://generar solo enteros
                            decimalNumber = 0; 
                            _maxNumCyphers = 0;
                            break;
                        case 2:
                            decimalNumber = _fixedM / 10f + Random.Range(1, 10) / 100f;
                            _maxNumCyphers = 2;
                            break;
                        case 3:
                            decimalNumber = Random.Range(_fixedM + 1, 10) / 10f;
                            _maxNumCyphers = 1;
                            break;
                    }

                    break;
                case 564:
                    positiveNumber = Random.Range(0, 100);
                    decimalNumber = Random.Range(1, 100) / 100f;
                    _maxNumCyphers = 2;
                    break;
                case 565:
                    positiveNumber = Random.Range(0, 100);
                    // Draws from 1 to 999 give decimals from 0.001 to 0.999.
                    decimalNumber = Random.Range(1, 1000) / 1000f;
                    _maxNumCyphers = 3;
                    break;
                case 566:
                    positiveNumber = _fixedN;
                    var randomCaseMinDecimal = UnusedRandom(1, 6);

                    int numSeparations;
                    switch (randomCaseMinDecimal)
                    {
                        case 1: // same digit number as the fixed one
                            // 10 raised to the case's depth: depth 2 gives 100 slices, so a draw
                            // of 37 adds 0.37.
                            numSeparations = (int)Mathf.Pow(10, _fixedVars[0]);
                            // With _fixedM 4, depth 2 and a draw of 37, this is 0.4 + 0.37 = 0.77
                            // before _fixedN is added.
                            decimalNumber = _fixedM / 10f + Random.Range(0, numSeparations) / (float)numSeparations;
                            break;
                        case 2: // bigger digit by 1
                            numSeparations = (int)Mathf.Pow(10, _fixedVars[1]);
                            decimalNumber = Random.Range(_fixedM + 1, 10) / 10f +
                                            Random.Range(0, numSeparations) / (float)numSeparations;
                            break;
                        case 3: // smaller than 1 digit
                            numSeparations = (int)Mathf.Pow(10, _fixedVars[2]);
                            // Cases 3 to 5 differ only in their depth; depth 2 yields 0.01 to
                            // 0.99.
                            decimalNumber = Random.Range(1, numSeparations) / (float)numSeparations;
                            break;
                        case 4: 
                            numSeparations = (int)Mathf.Pow(10, _fixedVars[3]);
                            decimalNumber = Random.Range(1, numSeparations) / (float)numSeparations;
                            break;
                        case 5:
                            numSeparations = (int)Mathf.Pow(10, _fixedVars[4]);
                            decimalNumber = Random.Range(1, numSeparations) / (float)numSeparations;
                            break;
                    }

                    // Three places cover the deepest case, which has depth 3.
                    _maxNumCyphers = 3;
                    break;
            }

            return UtilFunctions.RoundToDecimalPoints(positiveNumber + decimalNumber, _maxNumCyphers);
            //retornará el número en su forma completa entera y con decimales
        }

        public override void ResetVariation()
        {
            _cardsNumbers.Clear();
            _usedRandomDecimals.Clear();
        }

        /// <summary>
        /// Draws from min inclusive to max exclusive until the value is not yet in
        /// _usedRandomDecimals, then records it. At least one value in the range must remain
        /// unused, or the loop does not end.
        /// </summary>
        private int UnusedRandom(int min, int max)
        {
            int number;
            do
            {
                number = Random.Range(min, max);
            } while (_usedRandomDecimals.Contains(number));

            _usedRandomDecimals.Add(number);
            return number;
        }
    }
}
