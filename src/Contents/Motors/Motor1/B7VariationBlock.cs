/*
 * Builds one randomized multiple-choice series puzzle per call: GenerateVariation clears the grid,
 * picks one of four series builders that differs from the one used on the previous call, and runs
 * it. Each builder fills the shared grid with a rotation, movement or color-and-shape series,
 * places one candidate on each of four answer buttons, and decides which button holds the correct
 * continuation. FinishVariationComponents then writes that choice into the statement created at
 * the start of GenerateVariation, so it only works after that statement exists. ResetStatement
 * restores the default grid layout and empties the buttons before the base reset.
 */
using System;
using System.Collections.Generic;
using Contents.Motors.Commons.Series.ColorShapeSeriesGenerator;
using Contents.Motors.Commons.Series.MovementSeriesGenerator;
using Contents.Motors.Commons.Series.RotationSeriesGenerator;
using Utils;
using UnityEngine;

namespace Contents.Motors.Motor1
{
    /// <summary>
    /// Builders share _values, _statement and the series arrays; each builder overwrites the fields
    /// it reads before using them, so only _actions and _previousAction carry over between puzzles.
    /// </summary>
    public class B7VariationBlock : VariationBlockM1
    {
        /// <summary>
        /// Per-series settings set in one call by each builder; the constructor order is (images,
        /// array index, different objects, object count), which differs from the property order.
        /// ArrayIndex is passed as the second argument of every Instantiate call, and
        /// DifferentObjects with ObjectsToUse go into the series parameters when a builder uses
        /// more than one object per image.
        /// </summary>
        struct SeriesValues
        {
            public SeriesValues(int totalImages, int arrayIndex, bool differentObjects, int totalObjects)
            {
                TotalImages = totalImages;
                DifferentObjects = differentObjects;
                ObjectsToUse = totalObjects;
                ArrayIndex = arrayIndex;
            }

            public int TotalImages { get; private set; }
            public int ObjectsToUse { get; private set; }
            public bool DifferentObjects { get; private set; }
            public int ArrayIndex { get; private set; }
        }

        /// <summary>
        /// Number of answer buttons; ButtonComponents must hold at least this many entries, and
        /// FinishVariationComponents only recognises zero-based indices 0 to 3.
        /// </summary>
        private const int TOTAL_BUTTONS = 4;

        private SeriesValues _values;
        /// <summary>
        /// Statement under construction; replaced at the start of GenerateVariation and later
        /// filled in by FinishVariationComponents from inside the chosen builder.
        /// </summary>
        private Motor1Controller.Statement _statement;
        private Vector3[] _rotations;
        private Vector3[] _movements;
        private ColorShapeSeriesGenerator.ColorShape[] _colorShapes;
        /// <summary>
        /// Pool of series builders; filled only when the controller reports the first statement and
        /// reused unchanged on later calls.
        /// </summary>
        private List<Action> _actions;
        /// <summary>
        /// Expected answer of the first three rotation builders; the answer rotations are searched
        /// for a value equal to it to find the correct index.
        /// </summary>
        private Vector3 _resultHolder;
        /// <summary>
        /// Builder run on the previous call, kept so the same builder is not chosen twice in a row.
        /// </summary>
        private Action _previousAction;

        protected override Motor1Controller.Statement GenerateVariation(string variation)
        {
            // A fresh statement each call, so flags set by an earlier FinishVariationComponents
            // call do not carry over.
            _statement = new Motor1Controller.Statement();
            Dependencies.MotorController.SetStatementText("S3672");

            // Objects from the previous puzzle are removed before the new builder instantiates
            // into the same grid.
            ClearObjectsAndResetGrid();

            if (Dependencies.MotorController.IsFirstStatement)
            {
                // Variation "422" gets the movement, color and two rotation builders; any other
                // variation gets the other four builders.
                if (variation == "422")
                {
                    _actions = new List<Action>()
                    {
                        MovementSeries00,
                        ColorShapeSeries00,
                        RotationSeries00,
                        RotationSeries01
                    };
                }
                else
                {
                    _actions = new List<Action>()
                    {
                        ColorShapeSeries01,
                        RotationSeries02,
                        RotationSeries03,
                        MovementSeries01
                    };
                }
            }

            Action selectedAction = null;
            // Redraws until the pick differs from the previous builder; on the first call
            // _previousAction is null, so the first draw is accepted. The loop can end because
            // each pool holds four distinct builders.
            do
            {
                selectedAction = _actions.GetRandomItem();
            } while (selectedAction == _previousAction);

            _previousAction = selectedAction;
            // The builder fills the grid and buttons and calls FinishVariationComponents itself,
            // so _statement is complete by the time it is returned.
            selectedAction();

            return _statement;
        }

        /// <summary>
        /// Destroys every child of the grid. Unity defers Object.Destroy until the end of the
        /// frame, so childCount and GetChild(i) stay stable while the loop runs.
        /// </summary>
        private void ClearObjectsAndResetGrid()
        {
            int childCount = Dependencies.SeriesGenerator.GridTransform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                GameObject.Destroy(Dependencies.SeriesGenerator.GridTransform.GetChild(i)
                    .gameObject);
            }
        }

        /// <summary>
        /// Clears images and the four option texts, then marks the option at the zero-based
        /// correctIndex as correct and two other options as discarded. The switch adds one, so
        /// index 0 maps to option 1 and 3 to option 4; an index of -1, as Array.IndexOf returns
        /// when nothing matches, hits no case and leaves every option flag at its default.
        /// </summary>
        public void FinishVariationComponents(int correctIndex)
        {
            _statement._images = null;
            
            _statement._OP1Text = string.Empty;
            _statement._OP2Text = string.Empty;
            _statement._OP3Text = string.Empty;
            _statement._OP4Text = string.Empty;

            switch (correctIndex + 1)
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
            }
        }

        /// <summary>
        /// Restores the grid layout to 50/50 with a last value of 1, replacing the layout each
        /// builder sets at its end, then reactivates the buttons and removes their spawned objects
        /// before the base reset.
        /// </summary>
        public override void ResetStatement()
        {
            Dependencies.SeriesGenerator.ModifyGridLayout(Vector2.one * 50f, Vector2.one * 50f, 1f);
            Dependencies.MotorController.AllButtonsActivated();
            Dependencies.MotorController.ClearAllObjectsInButtons();

            base.ResetStatement();
        }

        /// <summary>
        /// Five grid images built from four fixed rotations (0, 180, 90, -90) with the answer fixed
        /// at 180; the buttons get the same four rotations in shuffled order, so exactly one button
        /// shows 180.
        /// </summary>
        private void RotationSeries00()
        {
            _values = new SeriesValues(5, 0, false, 1);
            _rotations = new[]
            {
                Vector3.zero,
                new Vector3(0f, 0f, 180f),
                new Vector3(0f, 0f, 90f),
                new Vector3(0f, 0f, -90f),
            };

            _resultHolder = new Vector3(0f, 0f, 180f);

            RotationSeriesGenerator.RotationSeriesParameters rotationParameters =
                new RotationSeriesGenerator.RotationSeriesParameters(_values.TotalImages,
                    _rotations, Dependencies.SeriesGenerator.GridTransform, RotationSeriesGenerator.RotationInitializationType.localEulerAngles);

            Dependencies.SeriesGenerator.InstantiateRotationSeries(rotationParameters, _values.ArrayIndex);

            // After shuffling, button i gets _rotations[i]; for example, a shuffled order of (90,
            // 0, 180, -90) gives index 2, which FinishVariationComponents turns into option 3.
            _rotations = _rotations.ShuffleArray();
            for (int i = 0; i < TOTAL_BUTTONS; i++)
            {
                rotationParameters =
                    new RotationSeriesGenerator.RotationSeriesParameters(1, new []{_rotations[i]},
                        Dependencies.Resources.ButtonComponents[i].InstantiationTransform, RotationSeriesGenerator.RotationInitializationType.localEulerAngles);
                Dependencies.SeriesGenerator.InstantiateRotationSeries(rotationParameters, _values.ArrayIndex);
            }

            // Array.Find returns the matching vector and IndexOf then locates it; Unity's Vector3
            // == compares approximately, so tiny float differences still match.
            FinishVariationComponents(Array.IndexOf(_rotations, Array.Find(_rotations, x =>
                x == _resultHolder)));

            // Each builder ends by setting its own grid layout; ResetStatement puts back the
            // 50/50/1 default.
            Dependencies.SeriesGenerator.ModifyGridLayout(Vector2.one * 50f, Vector2.one * 100f, 1.5f);
        }

        private void RotationSeries01()
        {
            // Two layouts with equal chance: five images from a fixed ±45 list with zero as the
            // answer, or three to five images (Random.Range excludes its upper bound of 6) from an
            // alternating +45/-45 pair. Both build the grid with the rotate initialization type,
            // while the buttons use localEulerAngles.
            if (UnityEngine.Random.value > 0.5f)
            {
                _values = new SeriesValues(5, 1, false, 1);
                _rotations = new[]
                {
                    new Vector3(0f, 0f, -45f),
                    new Vector3(0f, 0f, 45f),
                    new Vector3(0f, 0f, 45f),
                    new Vector3(0f, 0f, -45f),
                    new Vector3(0f, 0f, -45f)
                };

                _resultHolder = Vector3.zero;
            }
            else
            {
                _values = new SeriesValues(UnityEngine.Random.Range(3, 6), 1, false, 1);
                _rotations = new[]
                {
                    new Vector3(0f, 0f, 45f),
                    new Vector3(0f, 0f, -45f)
                };
                // The answer depends on the parity of the image count: 4 images give 45, while 3
                // or 5 give zero.
                _resultHolder = _values.TotalImages % 2 == 0 ? new Vector3(0f, 0f, 45f) : Vector3.zero;
            }

            RotationSeriesGenerator.RotationSeriesParameters rotationSeriesParameters =
                new RotationSeriesGenerator.RotationSeriesParameters(_values.TotalImages, _rotations, Dependencies.SeriesGenerator.GridTransform, RotationSeriesGenerator.RotationInitializationType.rotate);
            Dependencies.SeriesGenerator.InstantiateRotationSeries(rotationSeriesParameters, _values.ArrayIndex);

            // Fixed answer set containing both possible expected values (45 and zero) plus two
            // distractors; it is shuffled, so the correct index is found by searching for
            // _resultHolder.
            Vector3[] rotations =
            {
                new Vector3(0f, 0f, 45f),
                new Vector3(0f, 0f, 90f),
                new Vector3(0f, 0f, -45f),
                Vector3.zero
            };
            rotations = rotations.ShuffleArray();

            for (int i = 0; i < 4; i++)
            {
                rotationSeriesParameters =
                    new RotationSeriesGenerator.RotationSeriesParameters(1, new []{rotations[i]},
                        Dependencies.Resources.ButtonComponents[i].InstantiationTransform, RotationSeriesGenerator.RotationInitializationType.localEulerAngles);
                Dependencies.SeriesGenerator.InstantiateRotationSeries(rotationSeriesParameters, _values.ArrayIndex);
            }

            FinishVariationComponents(Array.IndexOf(rotations, Array.Find(rotations, x =>
                x == _resultHolder)));

            Dependencies.SeriesGenerator.ModifyGridLayout(Vector2.one * 50f, Vector2.one * 150f, 1f);
        }

        /// <summary>
        /// Arithmetic rotation series of four to seven images with a step of ±45 or ±90. Image i is
        /// rotated by step×(i+1), the answer is step×(count+1), and the three distractors follow it
        /// in half-step increments. Example: step 90 with 5 images shows 90 to 450, the answer is
        /// 540 and the options are 540, 585, 630 and 675 before shuffling.
        /// </summary>
        private void RotationSeries02()
        {
            _values = new SeriesValues(UnityEngine.Random.Range(4, 8), 2, false, 1);
            int totalRotation = UnityEngine.Random.value > 0.5f ? 90 : 45;
            totalRotation *= UnityEngine.Random.value > 0.5f ? 1 : -1;

            _rotations = new Vector3[_values.TotalImages];
            for (int i = 0; i < _rotations.Length; i++)
            {
                _rotations[i] = new Vector3(0f, 0f, totalRotation * (i + 1));
            }

            _resultHolder = new Vector3(0f, 0f, totalRotation * (_values.TotalImages + 1));

            Vector3[] rotationOptions = new Vector3[4];
            rotationOptions[0] = _resultHolder;
            for (int i = 1; i < rotationOptions.Length; i++)
            {
                // totalRotation / 2f is float division, so a 45 step yields 22.5-degree increments
                // instead of truncating to 22.
                rotationOptions[i] = rotationOptions[i - 1] + new Vector3(0f, 0f, totalRotation / 2f);
            }

            // Element 0 held the answer before shuffling; its new position is recovered below by
            // equality.
            rotationOptions = rotationOptions.ShuffleArray();

            RotationSeriesGenerator.RotationSeriesParameters rotationSeriesParameters =
                new RotationSeriesGenerator.RotationSeriesParameters(_values.TotalImages, _rotations, Dependencies.SeriesGenerator.GridTransform, RotationSeriesGenerator.RotationInitializationType.localEulerAngles);
            Dependencies.SeriesGenerator.InstantiateRotationSeries(rotationSeriesParameters, _values.ArrayIndex);

            // Buttons use the rotate initialization type here, while the grid series above uses
            // localEulerAngles.
            for (int i = 0; i < TOTAL_BUTTONS; i++)
            {
                rotationSeriesParameters =
                    new RotationSeriesGenerator.RotationSeriesParameters(1, new []{rotationOptions[i]},
                        Dependencies.Resources.ButtonComponents[i].InstantiationTransform, RotationSeriesGenerator.RotationInitializationType.rotate);
                Dependencies.SeriesGenerator.InstantiateRotationSeries(rotationSeriesParameters, _values.ArrayIndex);
            }

            FinishVariationComponents(Array.IndexOf(rotationOptions, Array.Find(rotationOptions, x =>
                x == _resultHolder)));

            Dependencies.SeriesGenerator.ModifyGridLayout(Vector2.one * 110f, Vector2.one * 100f, 0.75f);
        }

        /// <summary>
        /// Two objects per image: a random angle pair (x, y) is scaled by the image number, so
        /// image k (counting from 1) shows x·k and y·k. Four or five images are shown, and the
        /// buttons show the pair scaled by count+1 through count+4 in a rotated order, with count+1
        /// as the answer.
        /// </summary>
        private void RotationSeries03()
        {
            _values = new SeriesValues(UnityEngine.Random.Range(4, 6), 3, true, 2);

            List<Vector2Int> rotationCombinations = new List<Vector2Int>()
            {
                new Vector2Int(45, -90),
                new Vector2Int(-45, 90),
                new Vector2Int(90, -90),
                new Vector2Int(-90, 90),
                new Vector2Int(-90, 0),
                new Vector2Int(90, 180)
            };
            Vector2Int selectedCombination = rotationCombinations[UnityEngine.Random.Range(0, rotationCombinations.Count)];

            // The array holds two entries per image, and the loop writes slots i and i+1 while
            // stepping by ObjectsToUse, so it relies on ObjectsToUse being 2.
            _rotations = new Vector3[_values.TotalImages * 2];
            int multiplier = 1;
            for (int i = 0; i < _rotations.Length; i += _values.ObjectsToUse)
            {
                _rotations[i] = new Vector3(0f, 0f, selectedCombination.x) * multiplier;
                _rotations[i + 1] = new Vector3(0f, 0f, selectedCombination.y) * multiplier;
                multiplier++;
            }

            int resultLength = 4 * _values.ObjectsToUse;
            Vector3[] result = new Vector3[resultLength];
            // Options use multipliers starting at a random m in 0 to 3 and wrapping from 3 to 0;
            // multiplier 0 gives count+1, so the answer sits where the wrap occurs. For m = 0 no
            // wrap happens and selectedIndex stays 0; for m = 1, 2 or 3 the multipliers run
            // 1,2,3,0 / 2,3,0,1 / 3,0,1,2, giving indices 3, 2 and 1.
            multiplier = UnityEngine.Random.Range(0, 4);
            int selectedIndex = multiplier;
            for (int i = 0; i < resultLength; i += _values.ObjectsToUse)
            {
                if (multiplier > 3)
                {
                    multiplier = 0;
                    // i counts array slots, two per option, so dividing by ObjectsToUse converts
                    // it to a button index.
                    selectedIndex = i / _values.ObjectsToUse;
                }
                // Example: 5 images with the pair (45, -90) and multiplier 0 gives (270, -540).
                result[i] = new Vector3(0f, 0f, selectedCombination.x) * (multiplier + _values.TotalImages + 1);
                result[i + 1] = new Vector3(0f, 0f, selectedCombination.y) * (multiplier + _values.TotalImages + 1);
                multiplier++;
            }

            RotationSeriesGenerator.RotationSeriesParameters rotationSeriesParameters =
                new RotationSeriesGenerator.RotationSeriesParameters(_values.TotalImages, _rotations, Dependencies.SeriesGenerator.GridTransform, RotationSeriesGenerator.RotationInitializationType.localEulerAngles, differentObjects: _values.DifferentObjects, totalObjectsToUse: _values.ObjectsToUse);
            Dependencies.SeriesGenerator.InstantiateRotationSeries(rotationSeriesParameters, _values.ArrayIndex);

            // spriteCounter advances two slots per button, handing each button its own pair from
            // result.
            int spriteCounter = 0;
            for (int i = 0; i < 4; i++)
            {
                rotationSeriesParameters =
                    new RotationSeriesGenerator.RotationSeriesParameters(1, new[]{result[spriteCounter], result[spriteCounter+1]},
                        Dependencies.Resources.ButtonComponents[i].InstantiationTransform, RotationSeriesGenerator.RotationInitializationType.localEulerAngles, differentObjects: _values.DifferentObjects, totalObjectsToUse: _values.ObjectsToUse);
                Dependencies.SeriesGenerator.InstantiateRotationSeries(rotationSeriesParameters, _values.ArrayIndex);
                spriteCounter += _values.ObjectsToUse;
            }

            FinishVariationComponents(selectedIndex);

            Dependencies.SeriesGenerator.ModifyGridLayout(Vector2.one * 110f, Vector2.one * 100f, 1f);
        }

        /// <summary>
        /// Four images of two objects each on a ±44 grid: the pairs are top-left/top-right,
        /// top-right/top-left, bottom-right/bottom-left and bottom-left/bottom-right. The correct
        /// button shows the first image's pair again, top-left then top-right.
        /// </summary>
        private void MovementSeries00()
        {
            _values = new SeriesValues(4, 0, true, 2);

            float gridOffset = 44f;
            _movements = new Vector3[_values.TotalImages * _values.ObjectsToUse];
            _movements[0] = new Vector3(-gridOffset, gridOffset, 0f);
            _movements[1] = new Vector3(gridOffset, gridOffset, 0f);
            _movements[2] = new Vector3(gridOffset, gridOffset, 0f);
            _movements[3] = new Vector3(-gridOffset, gridOffset, 0f);
            _movements[4] = new Vector3(gridOffset, -gridOffset, 0f);
            _movements[5] = new Vector3(-gridOffset, -gridOffset, 0f);
            _movements[6] = new Vector3(-gridOffset, -gridOffset, 0f);
            _movements[7] = new Vector3(gridOffset, -gridOffset, 0f);

            MovementSeriesGenerator.MovementSeriesParameters movementParameters =
                new MovementSeriesGenerator.MovementSeriesParameters(_values.TotalImages,
                    _movements, Dependencies.SeriesGenerator.GridTransform, MovementSeriesGenerator.MovementInitializationType.localPosition, differentObjects: _values.DifferentObjects,totalObjectsToUse:  _values.ObjectsToUse);
            Dependencies.SeriesGenerator.InstantiateMovementSeries(movementParameters, _values.ArrayIndex);

            // Distractor pairs per button; none equals the answer pair, so after the overwrite
            // below exactly one button matches.
            Vector3[] boardTopMovements = new Vector3[_values.TotalImages * _values.ObjectsToUse];
            boardTopMovements[0] = new Vector3(-gridOffset, gridOffset, 0f);
            boardTopMovements[1] = new Vector3(-gridOffset, -gridOffset, 0f);
            boardTopMovements[2] = new Vector3(gridOffset, gridOffset, 0f);
            boardTopMovements[3] = new Vector3(gridOffset, gridOffset, 0f);
            boardTopMovements[4] = new Vector3(-gridOffset, -gridOffset, 0f);
            boardTopMovements[5] = new Vector3(-gridOffset, -gridOffset, 0f);
            boardTopMovements[6] = new Vector3(-gridOffset, -gridOffset, 0f);
            boardTopMovements[7] = new Vector3(gridOffset, gridOffset, 0f);

            // resultIndex picks the button, whose two slots are resultIndex×2 and resultIndex×2+1;
            // for example, index 2 overwrites slots 4 and 5.
            int resultIndex = UnityEngine.Random.Range(0, 4);
            boardTopMovements[resultIndex * 2] = new Vector3(-gridOffset, gridOffset, 0f);
            boardTopMovements[resultIndex * 2 + 1] = new Vector3(gridOffset, gridOffset, 0f);

            int movementsCounter = 0;
            int buttonsCounter = 0;
            // Walks the eight slots two at a time, so buttons 0 to 3 receive slots (0,1), (2,3),
            // (4,5) and (6,7).
            while (movementsCounter < boardTopMovements.Length)
            {
                movementParameters =
                    new MovementSeriesGenerator.MovementSeriesParameters(1, new []{boardTopMovements[movementsCounter], boardTopMovements[movementsCounter + 1]},
                        Dependencies.Resources.ButtonComponents[buttonsCounter].InstantiationTransform, MovementSeriesGenerator.MovementInitializationType.localPosition, differentObjects: _values.DifferentObjects, totalObjectsToUse: _values.ObjectsToUse);
                Dependencies.SeriesGenerator.InstantiateMovementSeries(movementParameters, _values.ArrayIndex);

                movementsCounter += 2;
                buttonsCounter++;
            }
            FinishVariationComponents(resultIndex);
            
            Dependencies.SeriesGenerator.ModifyGridLayout(Vector2.one * 30f, Vector2.one * 185f, 1f);
        }

        /// <summary>
        /// Path over a 3×3 grid with 60-unit spacing: one of six nine-entry patterns is chosen
        /// (Random.Range(1, 7) yields 1 to 6), the grid series is built with six images, and the
        /// buttons show the path's entries from index 6 onward.
        /// </summary>
        private void MovementSeries01()
        {
            int gridOffset = 60;

            Vector3 upLeft = new Vector3(-gridOffset, gridOffset, 0f);
            Vector3 upMiddle = new Vector3(0f, gridOffset, 0f);
            Vector3 upRight = new Vector3(gridOffset, gridOffset, 0f);

            Vector3 middleLeft = new Vector3(-gridOffset, 0f, 0f);
            Vector3 middle = new Vector3(0f, 0f);
            Vector3 middleRight = new Vector3(gridOffset, 0f, 0f);

            Vector3 lowerLeft = new Vector3(-gridOffset, -gridOffset, 0f);
            Vector3 lowerMiddle = new Vector3(0, -gridOffset, 0f);
            Vector3 lowerRight = new Vector3(gridOffset, -gridOffset, 0f);

            int selectedPatron = UnityEngine.Random.Range(1, 7);
            switch (selectedPatron)
            {
                case 1:
                    _movements = new[] {upLeft, upMiddle, upRight, middleRight, middle, middleLeft, lowerLeft, lowerMiddle, lowerRight};
                    break;
                case 2:
                    _movements = new[] {upLeft, upMiddle, upRight, middleLeft, middle, middleRight, lowerLeft, lowerMiddle, lowerRight};
                    break;
                case 3:
                    _movements = new[] {upLeft, middleLeft, lowerLeft, upMiddle, middle, lowerMiddle, upRight, middleRight, lowerRight};
                    break;
                case 4:
                    _movements = new[] {upLeft, middleLeft, lowerLeft, lowerMiddle, middle, upMiddle, upRight, middleRight, lowerRight};
                    break;
                case 5:
                    _movements = new[] {upLeft, upMiddle, upRight, middleRight, lowerRight, lowerMiddle, lowerLeft, middleLeft, upLeft};
                    break;
                case 6:
                    _movements = new[] {upLeft, middleLeft, lowerLeft, lowerMiddle, lowerRight, middleRight, upRight, upMiddle, upLeft};
                    break;
            }

            _values = new SeriesValues(6, 1, false, 1);

            MovementSeriesGenerator.MovementSeriesParameters movementParameters =
                new MovementSeriesGenerator.MovementSeriesParameters(_values.TotalImages,
                    _movements, Dependencies.SeriesGenerator.GridTransform, MovementSeriesGenerator.MovementInitializationType.localPosition);
            Dependencies.SeriesGenerator.InstantiateMovementSeries(movementParameters, _values.ArrayIndex);

            int movementsCounter = _values.TotalImages;
            // Shuffled button order: path entry 6, the one right after the six images, goes to
            // button spriteIndexOrder[0], which is therefore the answer; entries 7, 8 and 0 go to
            // the other buttons in shuffled order.
            int[] spriteIndexOrder ={0, 1, 2, 3}; 
            spriteIndexOrder = spriteIndexOrder.ShuffleArray();
            int resultIndex = spriteIndexOrder[0];
            for (int i = 0; i < TOTAL_BUTTONS; i++)
            {
                // Wraps the counter after the last entry (index 8), so the fourth button gets
                // entry 0.
                if (movementsCounter > _movements.Length - 1)
                {
                    movementsCounter = 0;
                }
                movementParameters =
                    new MovementSeriesGenerator.MovementSeriesParameters(1, new []{_movements[movementsCounter]},
                        Dependencies.Resources.ButtonComponents[spriteIndexOrder[i]].InstantiationTransform, MovementSeriesGenerator.MovementInitializationType.localPosition);
                Dependencies.SeriesGenerator.InstantiateMovementSeries(movementParameters, _values.ArrayIndex);

                movementsCounter++;
            }

            FinishVariationComponents(resultIndex);

            Dependencies.SeriesGenerator.ModifyGridLayout(Vector2.one * 30f, Vector2.one * 185f, 0.9f);
        }

        /// <summary>
        /// Three images of two plain colored objects (no sprite), using three distinct colors c0,
        /// c1, c2 drawn from five. The series entries are c0, c1, c1, c2, and the correct button
        /// shows (c1, c2), matching entries 1 and 2 of _colorShapes.
        /// </summary>
        private void ColorShapeSeries00()
        {
            _values = new SeriesValues(3, 0, true, 2);
            
            List<Color32> colors = new List<Color32>
            {
                new Color32(207, 226, 243, 255),
                new Color32(255, 242, 204, 255),
                new Color32(182, 215, 168, 255),
                new Color32(253, 253, 128, 255),
                new Color32(255, 120, 120, 255)
            };

            // Each drawn color is removed, so the three picks are distinct; Random.Range reads
            // colors.Count each pass and so only draws from the remaining entries.
            Color32[] colorOptions = new Color32[3];
            for (int i = 0; i < colorOptions.Length; i++)
            {
                colorOptions[i] = colors[UnityEngine.Random.Range(0, colors.Count)];
                colors.Remove(colorOptions[i]);
            }

            _colorShapes = new ColorShapeSeriesGenerator.ColorShape[4];
            _colorShapes[0] = new ColorShapeSeriesGenerator.ColorShape(null, colorOptions[0]);
            _colorShapes[1] = new ColorShapeSeriesGenerator.ColorShape(null, colorOptions[1]);
            _colorShapes[2] = new ColorShapeSeriesGenerator.ColorShape(null, colorOptions[1]);
            _colorShapes[3] = new ColorShapeSeriesGenerator.ColorShape(null, colorOptions[2]);

            ColorShapeSeriesGenerator.ColorShapeSeriesParameters colorShapeSeriesParameters =
                new ColorShapeSeriesGenerator.ColorShapeSeriesParameters(_values.TotalImages,
                    _colorShapes, Dependencies.SeriesGenerator.GridTransform, _values.DifferentObjects, _values.ObjectsToUse);
            Dependencies.SeriesGenerator.InstantiateColorShapeSeries(colorShapeSeriesParameters, _values.ArrayIndex);

            // Distractor pairs per button are (c1,c1), (c2,c1), (c2,c2) and (c0,c0); as the colors
            // are distinct none equals (c1, c2), so only the overwritten button is correct.
            ColorShapeSeriesGenerator.ColorShape[] shapes = new ColorShapeSeriesGenerator.ColorShape[8];
            shapes[0]  = new ColorShapeSeriesGenerator.ColorShape(null, colorOptions[1]);
            shapes[1]  = new ColorShapeSeriesGenerator.ColorShape(null, colorOptions[1]);
            shapes[2]  = new ColorShapeSeriesGenerator.ColorShape(null, colorOptions[2]);
            shapes[3]  = new ColorShapeSeriesGenerator.ColorShape(null, colorOptions[1]);
            shapes[4]  = new ColorShapeSeriesGenerator.ColorShape(null, colorOptions[2]);
            shapes[5]  = new ColorShapeSeriesGenerator.ColorShape(null, colorOptions[2]);
            shapes[6]  = new ColorShapeSeriesGenerator.ColorShape(null, colorOptions[0]);
            shapes[7]  = new ColorShapeSeriesGenerator.ColorShape(null, colorOptions[0]);
            
            int resultIndex = UnityEngine.Random.Range(0, 4);
            shapes[resultIndex*2] = new ColorShapeSeriesGenerator.ColorShape(null, colorOptions[1]);
            shapes[resultIndex*2+1] = new ColorShapeSeriesGenerator.ColorShape(null, colorOptions[2]);
            
            int shapesCounter = 0;
            int buttonCounter = 0;
            // Consumes shapes two at a time, one pair per button, in the same way as the first
            // movement builder.
            while (shapesCounter < shapes.Length)
            {
                colorShapeSeriesParameters = new ColorShapeSeriesGenerator.ColorShapeSeriesParameters(1, new[]
                    {
                        shapes[shapesCounter], shapes[shapesCounter + 1]
                    }, Dependencies.Resources.ButtonComponents[buttonCounter].InstantiationTransform, _values.DifferentObjects,
                    _values.ObjectsToUse);
                Dependencies.SeriesGenerator.InstantiateColorShapeSeries(colorShapeSeriesParameters, _values.ArrayIndex);
                shapesCounter += 2;
                buttonCounter++;
            }
            FinishVariationComponents(resultIndex);
            
            Dependencies.SeriesGenerator.ModifyGridLayout(Vector2.one * 30f, Vector2.one * 155f, 1.8f);
        }
        
        /// <summary>
        /// Five single-object images whose sprite cycles through the first three ColorShapeSeries01
        /// resources while the color alternates between a fixed first color and a second drawn from
        /// the rest. Six entries are built, and the correct button shows sprite 2 with color2, the
        /// same as the sixth entry.
        /// </summary>
        private void ColorShapeSeries01()
        {
            _values = new SeriesValues(5, 1, false, 1);
            
            Color32[] colors = new Color32[]
            {
                new Color32(207, 226, 243, 255),
                new Color32(182, 215, 168, 255),
                new Color32(253, 253, 128, 255),
                new Color32(255, 120, 120, 255)
            };
            
            Color32 color1 = new Color32(207, 226, 243, 255);
            Color32 color2 = color1;
            
            // Redraws until the index differs from color1's index 0, leaving one of the other
            // three colors.
            do
            {
                color2 = colors[UnityEngine.Random.Range(0, colors.Length)];
            } while (Array.IndexOf(colors, color2) == Array.IndexOf(colors, color1));

            bool flipColors = true;
            _colorShapes = new ColorShapeSeriesGenerator.ColorShape[6];
            // i % 3 requires at least three sprites in ColorShapeSeries01; the flag alternates
            // color1 and color2, giving (s0,c1), (s1,c2), (s2,c1), (s0,c2), (s1,c1), (s2,c2).
            for (int i = 0; i < _colorShapes.Length; i++)
            {
                _colorShapes[i] = new ColorShapeSeriesGenerator.ColorShape(Dependencies.Resources.ColorShapeSeries01[i%3], flipColors ? color1 : color2);
                flipColors = !flipColors;
            }
            
            ColorShapeSeriesGenerator.ColorShapeSeriesParameters colorShapeSeriesParameters =
                new ColorShapeSeriesGenerator.ColorShapeSeriesParameters(_values.TotalImages,
                    _colorShapes, Dependencies.SeriesGenerator.GridTransform, _values.DifferentObjects, _values.ObjectsToUse);
            Dependencies.SeriesGenerator.InstantiateColorShapeSeries(colorShapeSeriesParameters, _values.ArrayIndex);

            // Distractors (s0,c1), (s1,c2), (s1,c1) and (s2,c1) all differ from the answer
            // (s2,c2), which then replaces the entry at resultIndex.
            ColorShapeSeriesGenerator.ColorShape[] shapesToSpawn = new ColorShapeSeriesGenerator.ColorShape[4];
            shapesToSpawn[0] = new ColorShapeSeriesGenerator.ColorShape(Dependencies.Resources.ColorShapeSeries01[0], color1);
            shapesToSpawn[1] = new ColorShapeSeriesGenerator.ColorShape(Dependencies.Resources.ColorShapeSeries01[1], color2);
            shapesToSpawn[2] = new ColorShapeSeriesGenerator.ColorShape(Dependencies.Resources.ColorShapeSeries01[1], color1);
            shapesToSpawn[3] = new ColorShapeSeriesGenerator.ColorShape(Dependencies.Resources.ColorShapeSeries01[2], color1);
            
            int resultIndex = UnityEngine.Random.Range(0, 4);
            shapesToSpawn[resultIndex] = new ColorShapeSeriesGenerator.ColorShape(Dependencies.Resources.ColorShapeSeries01[2], color2);
            for (int i = 0; i < 4; i++)
            {
                colorShapeSeriesParameters = new ColorShapeSeriesGenerator.ColorShapeSeriesParameters(1, new[]
                        {shapesToSpawn[i]}, Dependencies.Resources.ButtonComponents[i].InstantiationTransform, false,
                    1);
                Dependencies.SeriesGenerator.InstantiateColorShapeSeries(colorShapeSeriesParameters, _values.ArrayIndex);
            }
            FinishVariationComponents(resultIndex);
            
            Dependencies.SeriesGenerator.ModifyGridLayout(Vector2.one * 50f, Vector2.one * 150f, 1.1f);
        }
    }
}
