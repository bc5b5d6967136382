/*
 * Drives a multi-step coordinate-grid geometry exercise: on the motor's first statement it caches
 * the shared input fields, grid and help widgets, then for variation 621, 622 or 624 it builds an
 * ordered list of C43BaseStatement steps and serves one step per GenerateVariation call.
 * _statementsCounter is the shared cursor: ResetStatement hides the current step and advances it,
 * wrapping it to 0 and clearing the list, messages and grid after the last step. Each
 * Variation*Logic method rebuilds the list only when the cursor is 0. PreSubmitButtonClick feeds
 * typed coordinate pairs into the current step, and Help runs the help routine chosen when the
 * list was built, which may start outline-blink coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.Motors.Commons;
using Contents.Widgets.Geopla.Shape;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static GeometricHelpController;

namespace Contents.Motors.Motor2
{
    public class C43VariationBlock : M2VariationBlock
    {
        /// <summary>
        /// Text IDs passed as the parameter of the C361 instruction that follows the isosceles and
        /// right-triangle groups of variation 621.
        /// </summary>
        private const string ISOSCELES_ID = "S4963";
        private const string RECTANGLES_ID = "S4962";

        private const string UNITS = "u";
        /// <summary>
        /// Rich-text label with a superscript 2, shown after the answer field on area steps.
        /// </summary>
        private const string SQUARE_UNITS = "u<sup>2</sup>";
        private const string AREA_EQUATION = "A = ";

        /// <summary>
        /// BLINK_TIME is each half of one blink, and BLINK_HELP_DURATION is the gap between
        /// starting blinks on successive sides.
        /// </summary>
        private const float BLINK_TIME = 0.5f;
        private const int BLINK_CYCLES = 1;
        private const float BLINK_HELP_DURATION = 1f;

        /// <summary>
        /// Random.Range with ints excludes its maximum, so random starting vertices get coordinates
        /// 1 to 11.
        /// </summary>
        private const int MIN_GRID_VALUE = 1;
        private const int MAX_GRID_VALUE = 12;

        private const int INPUT_COORD_INDEX_X = 0;
        private const int INPUT_COORD_INDEX_Y = 1;

        private Motor2Controller.Statement _statement;

        private CoordinatesGrid _coordinatesGrid;
        private List<C43BaseStatement> _c43Statements;

        private MultipleInputFields _multipleInputFields;
        private CustomInputField _customInputField;

        private UnityAction _currentHelp;

        private C43BaseStatement _currentCGStatement;
        private StatementText _statementText;
        /// <summary>
        /// Index of the shown step in _c43Statements. It starts at -1, so a ResetStatement must
        /// bring it to 0 before the first GenerateVariation, because 0 is the value at which the
        /// logic methods build the step list.
        /// </summary>
        private int _statementsCounter = -1;
        /// <summary>
        /// Maps a variation number to the logic method run on every GenerateVariation; filled in
        /// VariationInitialSettings.
        /// </summary>
        private Dictionary<int, UnityAction> _statementActions;
        private GridDot _previewDot;

        /// <summary>
        /// Maps the current triangle step's type to the animation name handed to the geometric
        /// help's SetHelp.
        /// </summary>
        private Dictionary<C43CompleteTriangle.TriangleType, string> HELP_TRIANGLE_ANIMATION = new Dictionary<C43CompleteTriangle.TriangleType, string>()
        {
            {C43CompleteTriangle.TriangleType.SCALENE, "ScaleneTriangleHelp"},
            {C43CompleteTriangle.TriangleType.ACUTANGLE, "AcuteTriangleHelp"},
            {C43CompleteTriangle.TriangleType.ISOSCELES, "IsoscelesTriangleHelp"},
            {C43CompleteTriangle.TriangleType.RECTANGLE, "RightTriangleHelp" },
            {C43CompleteTriangle.TriangleType.OBSTUSANGLE, "ObtuseTriangleHelp"},
        };

        private Dictionary<C43CompleteQuadrilater.QuadrilateralType, string> HELP_QUADRILATERAL_ANIMATION = new Dictionary<C43CompleteQuadrilater.QuadrilateralType, string>()
        {
            {C43CompleteQuadrilater.QuadrilateralType.SQUARE, "SquareHelp"},
            {C43CompleteQuadrilater.QuadrilateralType.RECTANGLE, "RectangleHelp"},
        };

        private readonly WaitForSeconds HELPER_WAIT_TIME = new WaitForSeconds(2);
        /// <summary>
        /// Instructions keyed by the index of the step they follow; DisplayHelperMessage shows the
        /// entry of the step just before the current one. The map is cleared together with the step
        /// list when the cursor wraps.
        /// </summary>
        private Dictionary<int, StatementText> _postStatementMessages = new Dictionary<int, StatementText>();

        private readonly Color BLINK_COLOR = Color.yellow;
        private int _variation;

        private GeometricHelpController _geometricHelp;
        /// <summary>
        /// Advances to the step at the cursor, building the list first if needed, and returns the
        /// Statement whose results that step filled. The logic method must run before
        /// CurrentStatementText is read, because it selects _currentCGStatement, and
        /// InitializeStatement leaves the step hidden until the Show call here.
        /// </summary>
        protected override Motor2Controller.Statement GenerateVariation(string variation)
        {
            // Shared widgets are fetched only on the motor's first statement; later calls reuse
            // the cached references.
            if (Dependencies.MotorController.IsFirstStatement)
                VariationInitialSettings();
            _variation = int.Parse(variation);
            _previewDot.gameObject.SetActive(false);
            _statement = new Motor2Controller.Statement();
            // A new preview-dot controller is made for each statement; ResetStatement destroys it.
            _coordinatesGrid.InitializePreviewDotController(_multipleInputFields, _previewDot);
            _statementActions[_variation]();
            _statementText = _currentCGStatement.CurrentStatementText;
            _currentCGStatement.Show();
            Dependencies.MotorController.SetStatementText(_statementText.TextID, _statementText.Parameters);
            // Only variation 621 adds post-statement messages, so only it schedules the delayed
            // instruction; the coroutine then checks whether the previous step has one.
            if (_postStatementMessages.Count > 0)
                Dependencies.CoroutineHolder.StartCoroutine(DisplayHelperMessage());
            return _statement;
        }

        /// <summary>
        /// Tears down the current step and advances the cursor. When the hidden step was the last
        /// in the list, the cursor is set to -1 so the increment below lands on 0, which makes the
        /// next logic call build a fresh list.
        /// </summary>
        public override void ResetStatement()
        {
            Dependencies.Resources.CoordinatesGridGameObject.SetActive(false);

            if (_multipleInputFields != null)
            {
                // Both coordinate fields are unlocked before being reset, so neither stays locked
                // into the next step.
                _multipleInputFields.Inputs[INPUT_COORD_INDEX_X].HardLock = false;
                _multipleInputFields.Inputs[INPUT_COORD_INDEX_Y].HardLock = false;
                _multipleInputFields.ResetInputFields();
            }

            if (_customInputField != null)
            {
                _customInputField.ResetExtraFields();
                _customInputField.ResetInputField();
            }

            // The list is null until the first build, so the first reset only moves the cursor
            // from -1 to 0.
            if (_c43Statements != null)
            {
                _c43Statements[_statementsCounter].Hide();
                // Example with 621's eight steps: hiding step 7 sets the cursor to -1, and the
                // increment then makes it 0.
                if (_statementsCounter >= _c43Statements.Count - 1)
                {
                    _statementsCounter = -1;
                    _c43Statements.Clear();
                    _postStatementMessages.Clear();

                    if (_coordinatesGrid != null)
                        _coordinatesGrid.ClearGrid();
                }
            }

            if (_coordinatesGrid != null)
            {
                _coordinatesGrid.DestroyPreviewDotController();
                _coordinatesGrid.ResetLegend();
            }

            // The help object is switched back on here, since PreSubmitButtonClick can hide it on
            // the last attempt, but its content is deactivated and the panel collapsed.
            if (_geometricHelp != null)
            {
                _geometricHelp.gameObject.SetActive(true);
                _geometricHelp.ActivateObject(false);
                _geometricHelp.CollapsePanel();
            }

            _statementsCounter++;

            base.ResetStatement();
        }

        #region OVERRIDES
        /// <summary>
        /// Runs the help chosen by the last Variation*Statements call, then moves the preview dot
        /// back to the grid origin before the base help runs.
        /// </summary>
        public override void Help(string variation, bool calledByHelper)
        {
            _currentHelp();
            _coordinatesGrid.SetDotOnCoordinates(Vector2.zero, _previewDot);

            base.Help(variation, calledByHelper);
        }

        /// <summary>
        /// For coordinate steps, turns the two typed integers into an ordered-pair result, lets the
        /// step update its results with it and copies them into the statement. The step ends when
        /// the attempts are used up or when the typed pair is among the results after the update.
        /// </summary>
        public override void PreSubmitButtonClick()
        {
            if (_currentCGStatement.StatementInput == Motor2Controller.InputType.COORDINATES_INPUT_FIELD
                && _multipleInputFields.IsFilled())
            {
                Vector2 inputCoordinates = new Vector2(_multipleInputFields.Inputs[INPUT_COORD_INDEX_X].IntInput, _multipleInputFields.Inputs[INPUT_COORD_INDEX_Y].IntInput);
                var newResult = new OrderedDoubleIntResult((int)inputCoordinates.x, (int)inputCoordinates.y);
                _currentCGStatement.UpdateResult(newResult);
                _statement.SetResults(_currentCGStatement.Results);

                if (Dependencies.MotorController.CurrentStep == Dependencies.MotorController.MaxSteps || _statement.GetResults.Contains(newResult))
                    _currentCGStatement.EndStatement();
            }

            // Hides the help panel on the last attempt; ResetStatement shows it again for the next
            // step.
            if (_geometricHelp.gameObject.activeSelf
                && Dependencies.MotorController.CurrentStep == Dependencies.MotorController.MaxSteps)
                _geometricHelp.gameObject.SetActive(false);

            base.PreSubmitButtonClick();
        }
        #endregion

        #region SETTINGS
        /// <summary>
        /// Caches shared widgets, limits each coordinate field to two characters and the custom
        /// field to three, and registers the logic method for each supported variation.
        /// </summary>
        private void VariationInitialSettings()
        {
            _previewDot = Dependencies.Resources.PreviewDot;
            _previewDot.DotPosition = Vector2.zero;

            // Only 621, 622 and 624 are registered, so any other variation number makes the
            // dictionary lookup in GenerateVariation throw.
            _statementActions = new Dictionary<int, UnityAction>()
            {
                [621] = Variation621Logic,
                [622] = Variation622Logic,
                [624] = Variation624Logic,
            };

            _multipleInputFields = Dependencies.MotorController.MultipleInputField;
            _customInputField = Dependencies.MotorController.CustomInput;
            for (int i = 0; i < _multipleInputFields.Inputs.Length; i++)
            {
                _multipleInputFields.Inputs[i].InputField.MaxCharacters = 2;
                _multipleInputFields.Inputs[i].CanBeOverwritten = true;
            }
            _customInputField.CurrentInputField.MaxCharacters = 3;

            _coordinatesGrid = Dependencies.Resources.CoordinatesGridScript;
            _geometricHelp = Dependencies.Resources.GeometricHelpScript;

            Dependencies.MotorController.ChangeHelpsComposition(1);
            Dependencies.MotorController.ChangeStepComposition(1);
        }

        /// <summary>
        /// Sets the labels for a custom-input step of 621. Area steps get squared units and an "A =
        /// " prefix tinted with the shape's colour. For the triangle-area step, the step just
        /// before it is always the rectangle-area step, because each 621 group is added in that
        /// order; its area and colour go into the grid legend.
        /// </summary>
        private void Variation621CustomInputSettings()
        {
            string units = UNITS;

            if (_currentCGStatement is C43RectangleAreaFromTriangle
                || _currentCGStatement is C43TriangleAreaFromRectangle)
            {
                units = SQUARE_UNITS;

                Color preInputColor;

                if (_currentCGStatement is C43TriangleAreaFromRectangle)
                {
                    // Example: in the isosceles group the triangle-area step is index 3, so index
                    // 2 supplies the rectangle's area and colour.
                    int rectangleArea = ((C43RectangleAreaFromTriangle)_c43Statements[_statementsCounter - 1]).RectangleArea;
                    Color rectangleColor = ((C43RectangleAreaFromTriangle)_c43Statements[_statementsCounter - 1]).ShapeColor;
                    preInputColor = ((C43TriangleAreaFromRectangle)_c43Statements[_statementsCounter]).ShapeColor;

                    _coordinatesGrid.GridLegendSetActive(true);
                    _coordinatesGrid.AddTextInLegend(AREA_EQUATION + rectangleArea, rectangleColor);
                }
                else
                    preInputColor = ((C43RectangleAreaFromTriangle)_c43Statements[_statementsCounter]).ShapeColor;

                _customInputField.SetPreInputTextActive(true);
                _customInputField.SetPreInputText(AREA_EQUATION);
                _customInputField.SetPreInputTextColor(preInputColor);
            }

            _customInputField.SetPostInputTextActive(true);
            _customInputField.SetPostInputText(units);
        }

        /// <summary>
        /// In 624 only the area steps get squared units and the "A = " prefix, with no colour and
        /// no legend entry; edge steps show plain units.
        /// </summary>
        private void Variation624CustomInputSettings()
        {
            string units = UNITS;

            if (_currentCGStatement is C43QuadrilaterArea)
            {
                units = SQUARE_UNITS;
                _customInputField.SetPreInputTextActive(true);
                _customInputField.SetPreInputText(AREA_EQUATION);
            }

            _customInputField.SetPostInputTextActive(true);
            _customInputField.SetPostInputText(units);
        }

        /// <summary>
        /// Points _currentCGStatement at the step under the cursor, initializes it, copies its
        /// expected results into the statement and hides it until GenerateVariation shows it.
        /// </summary>
        private void InitializeStatement()
        {
            _coordinatesGrid.gameObject.SetActive(true);
            _currentCGStatement = _c43Statements[_statementsCounter];
            _currentCGStatement.Initialize();
            _statement.SetResults(_currentCGStatement.Results);
            _currentCGStatement.Hide();
        }
        #endregion

        #region STATEMENTS COROUTINES
        /// <summary>
        /// Waits 0.2 s by default, then focuses whichever input is visible: the custom field when
        /// its parent is active, otherwise the cleared coordinate pair, starting with x.
        /// </summary>
        private IEnumerator InputManualSelect(float waitTime = 0.2f)
        {
            yield return new WaitForSeconds(waitTime);
            if (Dependencies.Resources.CustomInputFieldParent.activeSelf)
            {
                _customInputField.CurrentInputField.ManualSelect();
            }
            else
            {
                _multipleInputFields.ResetInputFields();
                _multipleInputFields.Inputs[INPUT_COORD_INDEX_X].InputField.ManualSelect();
            }
        }
        #endregion

        #region VARIATIONS
        #region LOGIC    
        /// <summary>
        /// Adds the four isosceles steps in the order the later code relies on: complete triangle,
        /// edge distance, rectangle area from the triangle, then triangle area from that
        /// rectangle-area step. The instruction is keyed by the triangle's index, which is the list
        /// count before adding, so it appears while the next step, the edge distance, is shown.
        /// </summary>
        private void Variation621IsoscelesStatements()
        {
            var isosceles = new C43CompleteTriangle(_coordinatesGrid, C43CompleteTriangle.TriangleType.ISOSCELES,
                            new Vector2(Random.Range(MIN_GRID_VALUE, MAX_GRID_VALUE), Random.Range(MIN_GRID_VALUE, MAX_GRID_VALUE)));
            var isoscelesInstruction = new StatementText("C361", new string[] { ISOSCELES_ID });

            _postStatementMessages.Add(_c43Statements.Count, isoscelesInstruction);

            var isoscelesDistance = new C43EdgeDistance(isosceles, _coordinatesGrid);
            var isoscelesRectArea = new C43RectangleAreaFromTriangle(isosceles, _coordinatesGrid);
            var isoscelesTriangArea = new C43TriangleAreaFromRectangle(isoscelesRectArea, _coordinatesGrid);

            _c43Statements.AddRange(new C43BaseStatement[]
            {
                isosceles,
                isoscelesDistance,
                isoscelesRectArea,
                isoscelesTriangArea,
            });
        }
        /// <summary>
        /// Builds the same four-step group for the right triangle. It runs second, so its
        /// instruction key is 4 and the instruction appears at step 5.
        /// </summary>
        private void Variation621RectangleStatements()
        {
            var rectangle = new C43CompleteTriangle(_coordinatesGrid, C43CompleteTriangle.TriangleType.RECTANGLE,
                            new Vector2(Random.Range(MIN_GRID_VALUE, MAX_GRID_VALUE), Random.Range(MIN_GRID_VALUE, MAX_GRID_VALUE)));
            var rectangleInstruction = new StatementText("C361", new string[] { RECTANGLES_ID });

            _postStatementMessages.Add(_c43Statements.Count, rectangleInstruction);

            var rectangleDistance = new C43EdgeDistance(rectangle, _coordinatesGrid);
            var rectangleRectArea = new C43RectangleAreaFromTriangle(rectangle, _coordinatesGrid);
            var rectangleTriangArea = new C43TriangleAreaFromRectangle(rectangleRectArea, _coordinatesGrid);

            _c43Statements.AddRange(new C43BaseStatement[]
            {
                rectangle,
                rectangleDistance,
                rectangleRectArea,
                rectangleTriangArea,
            });
        }
        /// <summary>
        /// Gives 621 eight steps: the isosceles group at indices 0–3 and the right-triangle group
        /// at 4–7.
        /// </summary>
        private void Variation621Statements()
        {
            _c43Statements = new List<C43BaseStatement>();
            Variation621IsoscelesStatements();
            Variation621RectangleStatements();

            _currentHelp = Variation621Help;
        }

        /// <summary>
        /// Gives 622 five independent complete-triangle steps, one per triangle type, each with its
        /// own random starting coordinate pair.
        /// </summary>
        private void Variation622Statements()
        {
            _c43Statements = new List<C43BaseStatement>();

            var isosceles = new C43CompleteTriangle(_coordinatesGrid, C43CompleteTriangle.TriangleType.ISOSCELES,
                            new Vector2(Random.Range(MIN_GRID_VALUE, MAX_GRID_VALUE), Random.Range(MIN_GRID_VALUE, MAX_GRID_VALUE)));
            var scalene = new C43CompleteTriangle(_coordinatesGrid, C43CompleteTriangle.TriangleType.SCALENE,
                          new Vector2(Random.Range(MIN_GRID_VALUE, MAX_GRID_VALUE), Random.Range(MIN_GRID_VALUE, MAX_GRID_VALUE)));
            var rectangle = new C43CompleteTriangle(_coordinatesGrid, C43CompleteTriangle.TriangleType.RECTANGLE,
                            new Vector2(Random.Range(MIN_GRID_VALUE, MAX_GRID_VALUE), Random.Range(MIN_GRID_VALUE, MAX_GRID_VALUE)));
            var obtuse = new C43CompleteTriangle(_coordinatesGrid, C43CompleteTriangle.TriangleType.OBSTUSANGLE,
                         new Vector2(Random.Range(MIN_GRID_VALUE, MAX_GRID_VALUE), Random.Range(MIN_GRID_VALUE, MAX_GRID_VALUE)));
            var acute = new C43CompleteTriangle(_coordinatesGrid, C43CompleteTriangle.TriangleType.ACUTANGLE,
                        new Vector2(Random.Range(MIN_GRID_VALUE, MAX_GRID_VALUE), Random.Range(MIN_GRID_VALUE, MAX_GRID_VALUE)));

            _c43Statements.AddRange(new C43BaseStatement[]
            {
                isosceles,
                scalene,
                rectangle,
                obtuse,
                acute
            });

            _currentHelp = Variation622Help;
        }

        /// <summary>
        /// Gives 624 six steps: the square and its edge distance and area at 0–2, then the
        /// rectangle's at 3–5. Variation624Help and RectangleSidesAnimation depend on these
        /// indices.
        /// </summary>
        private void Variation624Statements()
        {
            _c43Statements = new List<C43BaseStatement>();

            var square = new C43CompleteQuadrilater(_coordinatesGrid, C43CompleteQuadrilater.QuadrilateralType.SQUARE);
            var squareEdg = new C43EdgeDistance(square, _coordinatesGrid);
            var squareArea = new C43QuadrilaterArea(square);

            var rectangle = new C43CompleteQuadrilater(_coordinatesGrid, C43CompleteQuadrilater.QuadrilateralType.RECTANGLE);
            var rectangleEdg = new C43EdgeDistance(rectangle, _coordinatesGrid);
            var rectangleArea = new C43QuadrilaterArea(rectangle);

            _c43Statements.AddRange(new C43BaseStatement[]
            {
                square,
                squareEdg,
                squareArea,
                rectangle,
                rectangleEdg,
                rectangleArea,
            });

            _currentHelp = Variation624Help;
        }

        /// <summary>
        /// Builds the list at cursor 0 and clears the grid when the second group starts; with eight
        /// steps Count / 2 is 4, the right-triangle step. Coordinate steps show the preview dot and
        /// focus x, while other steps switch to the custom field with units set for that step.
        /// </summary>
        private void Variation621Logic()
        {
            if (_statementsCounter == 0)
            {
                Variation621Statements();
            }
            else if (_statementsCounter == (_c43Statements.Count / 2))
            {
                _coordinatesGrid.ClearGrid();
            }

            InitializeStatement();

            if (_currentCGStatement.StatementInput == Motor2Controller.InputType.COORDINATES_INPUT_FIELD)
            {
                _previewDot.gameObject.SetActive(true);
                Dependencies.MotorController.SetMultipleInput();
                _multipleInputFields.Inputs[INPUT_COORD_INDEX_X].InputField.ManualSelect();
            }
            else
            {
                Dependencies.MotorController.SetCustomInput();
                Variation621CustomInputSettings();
                _customInputField.CurrentInputField.ManualSelect();
            }
        }
        /// <summary>
        /// Every 622 step starts on a cleared grid and takes a coordinate pair.
        /// </summary>
        private void Variation622Logic()
        {
            _coordinatesGrid.ClearGrid();

            if (_statementsCounter == 0)
            {
                Variation622Statements();
            }
            InitializeStatement();

            Dependencies.MotorController.SetMultipleInput();
            _previewDot.gameObject.SetActive(true);
            _multipleInputFields.Inputs[INPUT_COORD_INDEX_X].InputField.ManualSelect();
        }
        /// <summary>
        /// Follows the same pattern as 621; with six steps Count / 2 is 3, so the grid is cleared
        /// when the rectangle step begins.
        /// </summary>
        private void Variation624Logic()
        {
            if (_statementsCounter == 0)
            {
                Variation624Statements();
            }
            else if (_statementsCounter == (_c43Statements.Count / 2))
            {
                _coordinatesGrid.ClearGrid();
            }

            InitializeStatement();

            if (_currentCGStatement.StatementInput == Motor2Controller.InputType.COORDINATES_INPUT_FIELD)
            {
                Dependencies.MotorController.SetMultipleInput();
                _previewDot.gameObject.SetActive(true);
                _multipleInputFields.Inputs[INPUT_COORD_INDEX_X].InputField.ManualSelect();
            }
            else
            {
                Dependencies.MotorController.SetCustomInput();
                Variation624CustomInputSettings();
                _customInputField.CurrentInputField.ManualSelect();
            }
        }
        #endregion
        #region HELP
        /// <summary>
        /// Chooses the help by the current step's type: an animation for the triangle and help text
        /// for the other three kinds. It then refocuses the input after a short delay.
        /// </summary>
        private void Variation621Help()
        {

            if (_currentCGStatement is C43CompleteTriangle)
            {
                C43CompleteTriangle cgTriangle = (C43CompleteTriangle)_currentCGStatement;

                _geometricHelp.ActivateObject(true);
                _geometricHelp.SetHelp(HELP_TRIANGLE_ANIMATION[cgTriangle.CurrentTriangleType]);
            }
            else if (_currentCGStatement is C43EdgeDistance)
            {
                Dependencies.MotorController.SetHelpText("C362", new string[] { "A", "B" }, Core.UI.Others.UIBaffle.BaffleType.horizontal);
            }
            else if (_currentCGStatement is C43RectangleAreaFromTriangle)
            {
                Dependencies.MotorController.SetHelpText("S4957");
            }
            else if (_currentCGStatement is C43TriangleAreaFromRectangle)
            {
                Dependencies.MotorController.SetHelpText("S4958");
            }
            Dependencies.CoroutineHolder.StartCoroutine(InputManualSelect());
        }
        /// <summary>
        /// The direct cast holds because every 622 step is a C43CompleteTriangle.
        /// </summary>
        private void Variation622Help()
        {
            C43CompleteTriangle cgTriangle = (C43CompleteTriangle)_currentCGStatement;

            _geometricHelp.ActivateObject(true);
            _geometricHelp.SetHelp(HELP_TRIANGLE_ANIMATION[cgTriangle.CurrentTriangleType]);
            Dependencies.CoroutineHolder.StartCoroutine(InputManualSelect());
        }

        /// <summary>
        /// The square's edge-distance step is index 1 and the rectangle's is index 4, so checking
        /// for cursor 1 picks the matching side animation. Each animation also refocuses the input
        /// when it finishes.
        /// </summary>
        private void Variation624Help()
        {
            if (_currentCGStatement is C43CompleteQuadrilater)
            {
                C43CompleteQuadrilater cgQuadr = (C43CompleteQuadrilater)_currentCGStatement;

                _geometricHelp.ActivateObject(true);
                _geometricHelp.SetHelp(HELP_QUADRILATERAL_ANIMATION[cgQuadr.CurrentQuadrilateralType]);
            }
            else if (_currentCGStatement is C43EdgeDistance)
            {
                Dependencies.MotorController.SetHelpText("S4959");
                Dependencies.CoroutineHolder.StartCoroutine(_statementsCounter == 1 ? SquareSidesAnimation() : RectangleSidesAnimation());
            }
            else if (_currentCGStatement is C43QuadrilaterArea)
            {
                Dependencies.MotorController.SetHelpText("S4960");
            }
            Dependencies.CoroutineHolder.StartCoroutine(InputManualSelect());
        }

        /// <summary>
        /// Waits two seconds, then shows as help text the instruction keyed by the previous step,
        /// if there is one. On the first step the previous index is -1, and since no key is
        /// negative nothing is shown.
        /// </summary>
        private IEnumerator DisplayHelperMessage()
        {
            int previousStatement = _statementsCounter - 1;
            if (previousStatement < 0)
                yield return null;
            yield return HELPER_WAIT_TIME;

            if (_postStatementMessages.ContainsKey(previousStatement))
            {
                StatementText instruction = _postStatementMessages[previousStatement];
                Dependencies.MotorController.SetHelpText(instruction.TextID, instruction.Parameters, Core.UI.Others.UIBaffle.BaffleType.vertical);
            }
        }
        #endregion

        #region STATEMENTS BLINKING
        /// <summary>
        /// Blinks each side of the first drawn shape in turn, starting one blink every
        /// BLINK_HELP_DURATION seconds, then refocuses the input.
        /// </summary>
        private IEnumerator SquareSidesAnimation()
        {
            foreach (var vect in _coordinatesGrid.InstantiatedShapes[0].VectorsList)
            {
                Dependencies.CoroutineHolder.StartCoroutine(HelpBlink(vect.VectorImage.gameObject));
                yield return new WaitForSeconds(BLINK_HELP_DURATION);
            }
            Dependencies.CoroutineHolder.StartCoroutine(InputManualSelect());
        }
        /// <summary>
        /// Reads the rectangle's first side from the step before the current edge-distance step,
        /// which is index 3. It then blinks only the drawn sides whose length, divided by the
        /// grid-to-world rate, equals that value.
        /// </summary>
        private IEnumerator RectangleSidesAnimation()
        {
            int rectangleLength = ((C43CompleteQuadrilater)_c43Statements[_statementsCounter - 1]).SidesList[0];
            var vector = _coordinatesGrid.InstantiatedShapes[0].VectorsList.FindAll(v => (int)v.Length / _coordinatesGrid.GridToWorldConversionRate == rectangleLength);
            foreach (var vect in vector)
            {
                Dependencies.CoroutineHolder.StartCoroutine(HelpBlink(vect.VectorImage.gameObject));
                yield return new WaitForSeconds(BLINK_HELP_DURATION);
            }
            Dependencies.CoroutineHolder.StartCoroutine(InputManualSelect());
        }
        #endregion
        #endregion

        /// <summary>
        /// Locks the UI for one blink of a side's Outline. The outline is widened, then for each
        /// cycle it is transparent for BLINK_TIME and yellow for BLINK_TIME, one second in all with
        /// one cycle. Afterwards the saved colour and distance are restored, the outline is
        /// disabled and the UI is unlocked.
        /// </summary>
        private IEnumerator HelpBlink(GameObject blinkingItem)
        {
            Dependencies.MotorController.LockUI();

            Vector2 originalEffectDistance = Vector2.zero;
            Color originalEffectColor = Color.black;

            // n is the outline offset on both axes while blinking.
            int n = 5;

            Outline temporalOutline = blinkingItem.GetComponent<Outline>();
            originalEffectDistance = temporalOutline.effectDistance;
            originalEffectColor = temporalOutline.effectColor;

            temporalOutline.enabled = true;

            temporalOutline.effectDistance = Vector2.one * n;

            for (int i = 0; i < BLINK_CYCLES; i++)
            {
                temporalOutline.effectColor = new Color(0, 0, 0, 0);

                yield return new WaitForSeconds(BLINK_TIME);

                temporalOutline.effectColor = BLINK_COLOR;

                yield return new WaitForSeconds(BLINK_TIME);
            }
            temporalOutline.effectColor = originalEffectColor;
            temporalOutline.effectDistance = originalEffectDistance;
            temporalOutline.enabled = false;
            Dependencies.MotorController.UnLockUI();
        }
    }
}
