/*
 * Builds one round of a 2×4 matching exercise: four distinct fractions are generated, and each
 * fraction's truncated decimal value is written into two burrows of the statement. When the
 * controller raises OnUpdateBurrow, SetBurrows reads that decimal back and maps it to its
 * Fraction. It then spawns a sliced shape for a first-row burrow, or a numerator/denominator
 * display (or the text "1") for a second-row burrow. The used-value lists and _repeatedType are
 * shared state across one round, and ResetStatement clears them and unsubscribes the handler that
 * GenerateVariation attached.
 */
using Contents.Motors.Commons.SlicedObjects;
using System;
using System.Collections.Generic;
using Utils;
using Contents.Motors.Commons;
using static Contents.Motors.Commons.SlicedObjects.SlicedObject;

namespace Contents.Motors.Motor4
{
    public class A135VariationBlock : M4VariationBlock
    {
        private List<UnityEngine.GameObject> _objectsToDestroy = new List<UnityEngine.GameObject>();
        private Motor4Controller.Statement _statement;
        private int _totalMatrixSize;
        /// <summary>
        /// Four columns by two rows, so eight burrows; list indices 0–3 form the first row and 4–7
        /// the second, which is how SetBurrows picks what to spawn.
        /// </summary>
        private readonly UnityEngine.Vector2Int MATRIX = new UnityEngine.Vector2Int(BURROWS_PER_ROW, BURROWS_ROWS);
        private const int BURROWS_PER_ROW = 4;
        private const int BURROWS_ROWS = 2;
        private const int MAX_FRACTIONS = 4;
        private const int SLICED_OBJECT_SIZE = 135;
        private const float LINE_WIDTH = 3;

        /// <summary>
        /// Starting denominator pool; ResetStatement rebuilds it, and variations 571/572 append 3
        /// and 2 to it.
        /// </summary>
        private List<int> _possibleDenominators = new List<int>{4, 5, 6, 8, 10, 12};

        /// <summary>
        /// These lists record what the current round has already produced, so generation can reject
        /// repeats and SetBurrows can look fractions up again.
        /// </summary>
        private List<Fraction> _usedFractions = new List<Fraction>();
        private List<float> _divisionResults = new List<float>();
        private List<int> _usedDenominators = new List<int>();
        private List<int> _usedNumerators = new List<int>();
        private List<SlicedObjectType> _usedTypes = new List<SlicedObjectType>();

        private Dictionary<SlicedObjectType, UnityEngine.GameObject> _slicedPrefabs; 
        private UnityEngine.GameObject _currentPrefab;

        private int _variation;
        private bool _oneTypeOnly;
        /// <summary>
        /// NONE means no shape has been chosen yet this round; the first sliced object spawned in
        /// one-type mode sets it.
        /// </summary>
        private SlicedObjectType _repeatedType;

        private struct Fraction
        {
            public int Numerator { get; private set; }
            public int Denominator { get; private set; }
            /// <summary>
            /// Truncated (not rounded) to three decimals, so that equality checks and the text
            /// round-trip through the burrows compare the same value, e.g. 2/3 → 666.66… → 666 →
            /// 0.666.
            /// </summary>
            public float DivisionValue
            {
                get
                {
                    var rawDivisionValue = (float) Numerator / Denominator;
                    var floatToIntFactor = Math.Pow(10, 3);
                    return (float) (Math.Truncate(floatToIntFactor * rawDivisionValue) / floatToIntFactor);
                }
            }
            /// <summary>
            /// Takes the denominator first, then the numerator; every call here follows that order.
            /// </summary>
            public Fraction(int denominator, int numerator)
            {
                Numerator = numerator;
                Denominator = denominator;
            }
        }

        /// <summary>
        /// Shapes that can be drawn for each denominator; every value in the denominator pool, plus
        /// the 2 and 3 that variations 571/572 add, has a key here.
        /// </summary>
        private readonly Dictionary<int, List<SlicedObjectType>> AVAILABLE_TYPES = new Dictionary<int, List<SlicedObjectType>>()
        {
            {2, new List<SlicedObjectType>{SlicedObjectType.SQUARE, SlicedObjectType.RECTANGLE, SlicedObjectType.CIRCLE, 
                SlicedObjectType.TRIANGLE, SlicedObjectType.PENTAGON, SlicedObjectType.HEXAGON, SlicedObjectType.OCTAGON}},
            {3, new List<SlicedObjectType>{SlicedObjectType.SQUARE, SlicedObjectType.RECTANGLE, SlicedObjectType.CIRCLE, SlicedObjectType.HEXAGON, SlicedObjectType.TRIANGLE}},
            {4, new List<SlicedObjectType>{SlicedObjectType.SQUARE, SlicedObjectType.RECTANGLE, SlicedObjectType.CIRCLE, SlicedObjectType.HEXAGON, SlicedObjectType.OCTAGON}},
            {5, new List<SlicedObjectType>{SlicedObjectType.SQUARE, SlicedObjectType.RECTANGLE, SlicedObjectType.CIRCLE, SlicedObjectType.PENTAGON}},
            {6, new List<SlicedObjectType>{SlicedObjectType.SQUARE, SlicedObjectType.RECTANGLE, SlicedObjectType.CIRCLE, SlicedObjectType.HEXAGON}},
            {8, new List<SlicedObjectType>{SlicedObjectType.SQUARE, SlicedObjectType.RECTANGLE, SlicedObjectType.CIRCLE, SlicedObjectType.OCTAGON}},
            {10, new List<SlicedObjectType>{SlicedObjectType.SQUARE, SlicedObjectType.RECTANGLE, SlicedObjectType.CIRCLE, SlicedObjectType.PENTAGON}},
            {12, new List<SlicedObjectType>{SlicedObjectType.SQUARE, SlicedObjectType.RECTANGLE, SlicedObjectType.CIRCLE, SlicedObjectType.HEXAGON}}
        };

        /// <summary>
        /// Fills the statement's eight burrows with empty entries, generates four fractions for the
        /// variation, then writes each fraction's value into two burrow positions, giving four
        /// matching pairs.
        /// </summary>
        protected override Motor4Controller.Statement GenerateVariation(string variation)
        {
            _statement = new Motor4Controller.Statement();
            // A string that does not parse leaves _variation at 0, so no case runs and every
            // burrow keeps empty text.
            int.TryParse(variation, out _variation);
            // This subscription is removed in ResetStatement; without that, each new round would
            // add another SetBurrows handler.
            Dependencies.MotorController.OnUpdateBurrow += SetBurrows;
            A135StatementSettings();

            switch (_variation)
            {
                case 567:
                case 568:
                case 569:
                case 570:
                    Variations567to570Logic();
                    break;
                case 571:
                case 572:
                    Variations571to572Logic();
                    break;
            }

            float divisionValue;
            for (var i = 0; i < _usedFractions.Count; i++)
            {
                divisionValue = _usedFractions[i].DivisionValue;
                // Fraction i goes to BurrowPositions[2i] and BurrowPositions[2i+1], so both
                // members of a pair carry the same decimal text.
                _statement._burrows[Dependencies.MotorController.BurrowPositions[i * 2]] =
                    new Motor4Controller.BurrowAttributes(divisionValue.ToString());
                _statement._burrows[Dependencies.MotorController.BurrowPositions[i * 2 + 1]] =
                    new Motor4Controller.BurrowAttributes(divisionValue.ToString());
            }

            return _statement;
        }

        /// <summary>
        /// Detaches the burrow handler, destroys spawned shapes and fraction displays, empties the
        /// round's lists, and rebuilds the prefab map and denominator pool before the base reset.
        /// </summary>
        public override void ResetStatement()
        {
            Dependencies.MotorController.OnUpdateBurrow -= SetBurrows;
            foreach (var obj in _objectsToDestroy)
            {
                UnityEngine.Object.Destroy(obj);
            }
            ClearContainers();
            _slicedPrefabs = new Dictionary<SlicedObjectType, UnityEngine.GameObject>()
            {
                {SlicedObjectType.CIRCLE, Dependencies.Resources.SlicedCircle}, {SlicedObjectType.TRIANGLE, Dependencies.Resources.SlicedTriangle},
                {SlicedObjectType.SQUARE, Dependencies.Resources.SlicedSquare}, {SlicedObjectType.RECTANGLE, Dependencies.Resources.SlicedRectangle},
                {SlicedObjectType.PENTAGON, Dependencies.Resources.SlicedPentagon}, {SlicedObjectType.HEXAGON, Dependencies.Resources.SlicedPolygon},
                {SlicedObjectType.OCTAGON, Dependencies.Resources.SlicedPolygon}
            };
            // ClearContainers has just emptied this list, so it must be refilled here, or
            // GenerateDenominator would have nothing to pick from.
            _possibleDenominators = new List<int>{4, 5, 6, 8, 10, 12};
            _repeatedType = SlicedObjectType.NONE;
            base.ResetStatement();
        }

        private void ClearContainers()
        {
            _usedDenominators.Clear();
            _usedNumerators.Clear();
            _divisionResults.Clear();
            _usedFractions.Clear();
            _usedTypes.Clear();
            _possibleDenominators.Clear();
        }

        private void A135StatementSettings()
        {
            Dependencies.MotorController.SetStatementText("S3927");
            _statement._textSize = 50;
            _statement._matrixSize = MATRIX;
            _statement._relations = Dependencies.MotorController.GenerateRelations(Motor4Controller.RelationsType.Matrix2x4);
            _totalMatrixSize = MATRIX.x * MATRIX.y;
            for (var i = 0; i < _totalMatrixSize; i++)
            {
                // The burrows are added empty first so that indices from BurrowPositions can be
                // assigned directly in GenerateVariation.
                _statement._burrows.Add(new Motor4Controller.BurrowAttributes(""));
            }
        }

        /// <summary>
        /// One shared denominator with four different numerators; 567/569 draw every shape as one
        /// type, and 568/570 use a different type per shape.
        /// </summary>
        private void Variations567to570Logic()
        {
            switch (_variation)
            {
                case 567:
                case 569:
                    _oneTypeOnly = true;
                    break;
                case 568:
                case 570:
                    _oneTypeOnly = false;
                    break;
            }

            int currentDenominator = GenerateDenominator();
            _usedDenominators.Add(currentDenominator);

            // The smallest pool denominator is 4, so numerators 1..4 always allow four distinct
            // values and the retry loop can end.
            for (var i = 0; i < MAX_FRACTIONS; i++)
            {
                int currentNumerator;
                do
                {
                    currentNumerator = GenerateNumerator(currentDenominator);
                } while (_usedNumerators.Contains(currentNumerator));
                _usedNumerators.Add(currentNumerator); 

                var currentFraction = new Fraction(currentDenominator, currentNumerator);
                _divisionResults.Add(currentFraction.DivisionValue);
                _usedFractions.Add(currentFraction);
            }
        }

        /// <summary>
        /// Each fraction needs its own denominator, numerator and value; in 571 it must also be in
        /// lowest terms.
        /// </summary>
        private void Variations571to572Logic()
        {
            _possibleDenominators.Add(3);
            _possibleDenominators.Add(2);
            _oneTypeOnly = false;
            bool checkGreatestCommonDivisor = false;
            if (_variation == 571)
            {
                checkGreatestCommonDivisor = true;
            }
            for (var i = 0; i < MAX_FRACTIONS; i++)
            {
                int currentDenominator;
                int currentNumerator;
                Fraction currentFraction;
                do
                {
                    currentDenominator = GenerateDenominator();
                    currentNumerator = GenerateNumerator(currentDenominator);
                    currentFraction = new Fraction(currentDenominator, currentNumerator);
                } while (CheckValidFraction(currentFraction, checkGreatestCommonDivisor));
                _usedDenominators.Add(currentDenominator);
                _usedNumerators.Add(currentNumerator); 
                _divisionResults.Add(currentFraction.DivisionValue);
                _usedFractions.Add(currentFraction);
            }
        }

        /// <summary>
        /// Returns true when the fraction reuses a denominator, numerator or decimal value, or,
        /// with the divisor check on, is reducible; e.g. 2/4 has GCD 2 and is rejected, as is n/n
        /// with n ≥ 2.
        /// </summary>
        private bool CheckValidFraction(Fraction currentFraction, bool checkGreatestCommonDivisor = false)
        {
            return _usedDenominators.Contains(currentFraction.Denominator) ||
                   _usedNumerators.Contains(currentFraction.Numerator) ||
                   _divisionResults.Contains(currentFraction.DivisionValue) 
                   || (checkGreatestCommonDivisor && (Utils.UtilFunctions.GCD(currentFraction.Denominator, currentFraction.Numerator) != 1));
        }

        /// <summary>
        /// Converts the burrow's stored decimal back into its Fraction and blanks the target
        /// burrow's text, so only the spawned object is left to show the value.
        /// </summary>
        private void SetBurrows(UnityEngine.GameObject parent, int burrowIndex)
        {
            float.TryParse(_statement._burrows[burrowIndex]._text, out var parsedDivisionValue);
            Dependencies.MotorController.TargetStatement._burrows[burrowIndex]._text = string.Empty;
            var burrowFraction = ParseFractionFromFloat(parsedDivisionValue);

            // Indices above 3 are the second row and get a numeric fraction; indices 0–3 get a
            // sliced shape.
            if (burrowIndex > (MATRIX.x - 1))
            {
                SpawnFractionInBurrow(parent, burrowIndex, parsedDivisionValue, burrowFraction);
                return;
            }
            SpawnSlicedObjectInBurrow(parent, burrowFraction);
        }

        private void SpawnFractionInBurrow(UnityEngine.GameObject parent, int burrowIndex, float parsedDivisionValue, Fraction burrowFraction)
        {
            // A value of 1 (numerator equal to denominator) is shown as plain text instead of a
            // fraction prefab.
            if (parsedDivisionValue == 1)
            {
                Dependencies.MotorController.TargetStatement._burrows[burrowIndex]._text = "1";
                return;
            }
            var fractionObject =
                Dependencies.Resources.FractionPrefab.InstantiateAndGet<FractionRepresentation>(parent.transform);
            fractionObject.NumeratorText.text = burrowFraction.Numerator.ToString();
            fractionObject.DenominatorText.text = burrowFraction.Denominator.ToString();

            _objectsToDestroy.Add(fractionObject.gameObject);
            fractionObject.gameObject.SetActive(true);
        }

        private void SpawnSlicedObjectInBurrow(UnityEngine.GameObject parent, Fraction burrowFraction)
        {
            int chosenType;
            SlicedObjectType slicedObjectType;
            if (_oneTypeOnly)
            {
                // In one-type mode the first shape drawn fixes the type for the rest of the round;
                // this suits 567/569, whose fractions all share one denominator.
                if (_repeatedType == SlicedObjectType.NONE)
                {
                    chosenType = UnityEngine.Random.Range(0, AVAILABLE_TYPES[burrowFraction.Denominator].Count);
                    slicedObjectType = AVAILABLE_TYPES[burrowFraction.Denominator][chosenType];
                    _repeatedType = slicedObjectType;
                }
                else
                {
                    slicedObjectType = _repeatedType;
                }
            }
            else
            {
                // Draws again until the type is unused this round, so each first-row shape
                // differs.
                do
                {
                    chosenType = UnityEngine.Random.Range(0, AVAILABLE_TYPES[burrowFraction.Denominator].Count);
                    slicedObjectType = AVAILABLE_TYPES[burrowFraction.Denominator][chosenType];
                } while (_usedTypes.Contains(slicedObjectType));
                
                _usedTypes.Add(slicedObjectType);
            }

            // HEXAGON and OCTAGON share one polygon prefab; SetCurrentSlicedType below sets which
            // shape it draws.
            _currentPrefab = _slicedPrefabs[slicedObjectType];

            var slicedObject = _currentPrefab.InstantiateAndGet<SlicedObject>(parent.transform);
            slicedObject.SetCurrentSlicedType(slicedObjectType);
            slicedObject.SetLineWidth(LINE_WIDTH);
            if (slicedObject.CurrentSlicedType == SlicedObjectType.RECTANGLE)
            {
                slicedObject.gameObject.GetComponent<SlicedBar>()
                    .SetVerticalCellSizeMultiplier(burrowFraction.Denominator * 0.5f);
            }
            slicedObject.InitializeFractionObject(SLICED_OBJECT_SIZE, burrowFraction.Denominator,
                burrowFraction.Numerator);

            slicedObject.gameObject.SetActive(true);
            _objectsToDestroy.Add(slicedObject.gameObject);
        }

        private int GenerateDenominator()
        {
            var currentDenominatorIndex = UnityEngine.Random.Range(0, _possibleDenominators.Count);
            return _possibleDenominators[currentDenominatorIndex];
        }

        private int GenerateNumerator(int denominator)
        {
            // Unity's integer Random.Range excludes its upper bound, so this yields
            // 1..denominator, which includes the whole value n/n.
            return UnityEngine.Random.Range(1, denominator + 1);
        }

        private Fraction ParseFractionFromFloat(float divisionValue)
        {
            // List.Find returns a default Fraction (0/0) when no stored value matches.
            return _usedFractions.Find(x => x.DivisionValue == divisionValue);
        }
    }
}
