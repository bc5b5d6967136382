using UnityEngine;
using System.Collections.Generic;
using Utils;

namespace Contents.Motors.Motor3
{
    [HelpURL("https://docs.example/variations/a136")]
    public class A136VariationBlock : VariationBlockM3
    {
        private readonly int LEFT = 0;
        private readonly int RIGHT = 1;
        private List<float> _numbersToClassify = new List<float>();
        private int _numVariation;
        private int _totalBalls;
        private float _numberSet1;
        private float _numberSet2;
        private int _decimalPoints;

        private bool NewNumberCanBeMade
        {
            get { return _numbersToClassify.Count < _totalBalls; }
        }

        protected override Motor3_controller.Statement GenerateVariation(string variation)
        {
            // The variation id must be an integer string; values above 578 use the text format
            // without a fixed number of decimals.
            _numVariation = int.Parse(variation);
            _totalBalls = Dependencies.Motor3.NumberBalls.Length;
            var statement = new Motor3_controller.Statement
            {
                _balls = new List<Motor3_controller.BallAttributes>(),
                _boxesResult = new int[_totalBalls]
            };

            Dependencies.Motor3.SetStatementText("S3991");
            CreateNumbersSetByVariation();
            CreateNumbersToClassify();

            // The generated numbers stay in the class's fields and list, so ResetStatement must
            // clear the list before the next round or too few new numbers are made.
            if (_numVariation > 578)
            {
                SixthGradeNumberTexts(statement);
            }
            else
            {
                FifthGradeNumberTexts(statement);
            }
            
            return statement;
        }

	    private void CreateNumbersSetByVariation()
	    {
	        float number1 = -1;
	        float number2 = -1;

            switch (_numVariation)
	        {
	            case 573: // Décimas con decenas
	                number1 = Random.Range(0, 10);
	                number2 = number1 + 1;
                    _decimalPoints = 1;
	                break;
                case 574: // Décimas con centenas 
                    number1 = Random.Range(0, 6);
                    // Random.Range with int bounds excludes the upper bound, so number2 lies 1 to
                    // 5 above number1.
                    number2 = Random.Range((int)number1 + 1, (int)number1 + 5 + 1);
                    _decimalPoints = 1;
                    break;
                case 575: // Décimas con centenas y fracción de número diferente de 0.
                    number1 = Random.Range(0, 6) + Random.Range(0, 10) / 10f;
                    do
                    {
                        // With float bounds the upper bound is inclusive, so number2 can be more
                        // than 6 above number1.
                        number2 = Random.Range(number1 + 1, number1 + 5 + 1) + Random.Range(0, 10) / 10f;
                    } while (number2 == number1);
                    _decimalPoints = 1;
                    break;
                case 576: // Centésimas con decenas y fracción de número diferente de 0.
                    number1 = Random.Range(0, 10) + Random.Range(0, 10) / 10f;
                    number2 = number1 + 0.1f;
                    _decimalPoints = 1;
                    break;
                case 577: // Centésimas con centenas y fracción de número diferente de 0.
                    number1 = Random.Range(0, 6) + Random.Range(0, 10) / 10f;
                    number2 = Random.Range(number1 + 1, number1 + 5 + 1) + Random.Range(0, 10) / 10f;
                    _decimalPoints = 1;
                    break;
                case 578: // Centésimas con decenas y fracción de número diferente de 0.
                    number1 = Random.Range(0, 51) + Random.Range(0, 100) / 100f;
                    // The whole part can equal number1's whole part, so number2 may fall below
                    // number1.
                    number2 = Random.Range((int)number1, (int)number1 + 50 + 1) + Random.Range(0, 100) / 100f;
                    _decimalPoints = 2;
                    break;
                case 579: // Milésimas con decenas y fracción de número diferente de 0.
                    number1 = Random.Range(0, 10) + Random.Range(0, 100) / 100f;
                    number2 = number1 + 0.01f;
                    _decimalPoints = 2;
                    break;
                case 580: // Milésimas con centenas y fracción de número diferente de 0.
                    number1 = Random.Range(0, 6) + Random.Range(0, 100) / 100f;
                    number2 = Random.Range((int)number1 + 1, (int)number1 + 5 + 1) + Random.Range(0, 100) / 100f;
                    _decimalPoints = 2;
                    break;
                case 581: // Milésimas con decenas y fracción de número diferente de 0.
                    number1 = Random.Range(0, 51) + Random.Range(0, 1000) / 1000f;
                    number2 = Random.Range((int)number1 + 1, (int)number1 + 50 + 1) + Random.Range(0, 1000) / 1000f;
                    _decimalPoints = 3;
                    break;
            }

	        _numberSet1 = number1;
	        _numberSet2 = number2;

            // Nos aseguramos de que esté redondeado
	        _numberSet1 = UtilFunctions.RoundToDecimalPoints(_numberSet1, _decimalPoints);
	        _numberSet2 = UtilFunctions.RoundToDecimalPoints(_numberSet2, _decimalPoints);
	    }

        private void CreateNumbersToClassify()
        {
            while (NewNumberCanBeMade)
            {
                do
                {
                    var newNumber = CreateNewNumberByVariation();
                    // A value exactly halfway between the two box numbers would belong to neither,
                    // so it is rejected.
                    if (newNumber == (_numberSet1 + _numberSet2) / 2) // si es el mismo que el número central
                        continue;
                    // Exact float equality is reliable here only because every value is rounded to
                    // the same number of decimals.
                    if (_numbersToClassify.Contains(newNumber)) // si ya se ha creado
                        continue;

                    _numbersToClassify.Add(newNumber); // añadirlo a la lista
                    break;
                } while (true);

            }
        }

        private float CreateNewNumberByVariation()
        {
            float number = -1;

            switch (_numVariation)
            {
                case 573: // Décimas con decenas
                    // Numero base + random decima sabiendo que los numeros seran siempre del tipo xx.yy
                    number = _numberSet1 + Random.Range(1, 10) / 10f;
                    _decimalPoints = 1;
                    break;
                case 574: // Décimas con centenas
                case 575: // Décimas con centenas y fracción de número diferente de 0.
                    // The int upper bound is excluded, so the whole part runs from the lower box
                    // number up to one less than the upper.
                    number = Random.Range((int) _numberSet1, (int) _numberSet2) + Random.Range(1, 10) / 10f;
                    _decimalPoints = 1;
                    break;
                case 576: // Centésimas con decenas y fracción de número diferente de 0.
                    // Numero base + rondom centesimas
                    number = _numberSet1 + Random.Range(0, 10) / 100f;
                    _decimalPoints = 2;
                    break;
                case 577: // Centésimas con centenas y fracción de número diferente de 0.
                case 578: // Centésimas con decenas y fracción de número diferente de 0.
                    number = Random.Range((int) _numberSet1, (int) _numberSet2) + Random.Range(1, 100) / 100f;
                    _decimalPoints = 2;
                    break;
                case 579: // Milésimas con decenas y fracción de número diferente de 0.
                    // Numero base + rondom milesimas
                    number = _numberSet1 + Random.Range(1, 10) / 1000f;
                    _decimalPoints = 3;
                    break;
                case 580: // Milésimas con centenas y fracción de número diferente de 0.
                case 581: // Milésimas con decenas y fracción de número diferente de 0.
                    number = Random.Range((int)_numberSet1, (int)_numberSet2) + Random.Range(1, 1000) / 1000f;
                    _decimalPoints = 3;
                    break;
            }

            // Nos aseguramos de que esté redondeado
            number = UtilFunctions.RoundToDecimalPoints(number, _decimalPoints);

            return number;
        }

        private int ClassifyNumber(float numberToClassify)
        {
            var distanceToLEFTGoal = Mathf.Abs(numberToClassify - _numberSet1);
            var distanceToRIGHTGoal = Mathf.Abs(numberToClassify - _numberSet2);
            // A tie goes to the right box; exact midpoints are never generated.
            return distanceToLEFTGoal < distanceToRIGHTGoal ? LEFT : RIGHT;
        }

        public override void ResetStatement()
        {
            _numbersToClassify.Clear();
        }

        private void SixthGradeNumberTexts(Motor3_controller.Statement statement)
        {
            // Escribir los números en las cajas
            Dependencies.Motor3.BoxTitles[LEFT]._text.AttachedText.text = UtilFunctions.NumberToString(_numberSet1);
            Dependencies.Motor3.BoxTitles[RIGHT]._text.AttachedText.text = UtilFunctions.NumberToString(_numberSet2);

            // Escribir los números a clasificar en los globos
            for (var ira = 0; ira < _totalBalls; ira++)
            {
                var ballAttr = new Motor3_controller.BallAttributes
                {
                    _text = UtilFunctions.NumberToString(_numbersToClassify[ira])
                };

                statement._balls.Add(ballAttr); // link para que stuatement sepa qué numero hay en cada balla

                statement._boxesResult[ira] = ClassifyNumber(_numbersToClassify[ira]);
            }
        }

        private void FifthGradeNumberTexts(Motor3_controller.Statement statement)
        {
            // Escribir los números en las cajas
            Dependencies.Motor3.BoxTitles[LEFT]._text.AttachedText.text = UtilFunctions.NumberToString(_numberSet1, _decimalPoints);
            Dependencies.Motor3.BoxTitles[RIGHT]._text.AttachedText.text = UtilFunctions.NumberToString(_numberSet2, _decimalPoints);

            // Escribir los números a clasificar en los globos
            for (var ira = 0; ira < _totalBalls; ira++)
            {
                var ballAttr = new Motor3_controller.BallAttributes
                {
                    _text = UtilFunctions.NumberToString(_numbersToClassify[ira], _decimalPoints)
                };

                statement._balls.Add(ballAttr); // link para que stuatement sepa qué numero hay en cada balla

                statement._boxesResult[ira] = ClassifyNumber(_numbersToClassify[ira]);
            }
        }
    }
}
