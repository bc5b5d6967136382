using System.Collections;
using System.Collections.Generic;
using Contents.Motors.Commons;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Contents.Motors.Motor2.C42CoordinatesStatement;
using static Contents.Motors.Motor2.CoordGridBaseStatement;

namespace Contents.Motors.Motor2
{
    /// <summary>
    /// Drives variations 618, 619 and 620: builds a queue of grid statements on the first call,
    /// then makes one statement per exercise step, from the dots the earlier ones painted.
    /// </summary>
    public class C42VariationBlock : M2VariationBlock
    {
        private const float BLINK_TIME = 0.5f;
        private const int BLINK_CYCLES = 2;
        private const int MAX_DISTANCE = 5;
        private const int BETWEEN_DISTANCE = 4;
        private const int RADIUS = 3;

        private readonly Color BLINK_COLOR = Color.yellow;

        private CoordinatesGrid _coordinatesGrid;
        private MultipleInputFields _multipleInputFields;
        private GridDot _previewDot;
        private Dictionary<string, UnityAction> _statementActions;
        /// <summary>
        /// Each entry makes its statement the current one; it runs when its turn comes, since it
        /// builds on the dots already on the grid.
        /// </summary>
        private List<UnityAction> _c42Statements;
        private CoordGridBaseStatement _currentCGStatement;
        /// <summary>
        /// Starts at -1 because ResetStatement increments it before the first GenerateVariation.
        /// </summary>
        private int _statementsCounter = -1;

        protected override Motor2Controller.Statement GenerateVariation(string variation)
        {
            if (Dependencies.MotorController.IsFirstStatement)
                VariationInitialSettings();
            if (_statementsCounter == 0)
                _statementActions[variation]();

            _coordinatesGrid.gameObject.SetActive(true);
            _c42Statements[_statementsCounter]();
            _currentCGStatement.Show();
            StatementText statementText = _currentCGStatement.StatementInfo.StatementTextInfo;
            Dependencies.MotorController.SetStatementText(statementText.TextID, statementText.Parameters);

            // Coordinates are typed in the two fields, with the preview dot following them; a
            // distance is typed in the motor's own field.
            _coordinatesGrid.InitializePreviewDotController(_multipleInputFields, _previewDot);
            bool coordinates = _currentCGStatement.InputType == Motor2Controller.InputType.COORDINATES_INPUT_FIELD;
            _previewDot.gameObject.SetActive(coordinates);
            if (coordinates)
                Dependencies.MotorController.SetMultipleInput();
            else
                Dependencies.MotorController.SetDefaultInput();
            SelectCoordinates();

            var statement = new Motor2Controller.Statement();
            statement.SetResults(_currentCGStatement.StatementResults);
            return statement;
        }

        /// <summary>
        /// Hides the finished statement; after the last one the grid is cleared and the counter
        /// wraps, so the next call rebuilds the queue.
        /// </summary>
        public override void ResetStatement()
        {
            if (_c42Statements != null)
            {
                _currentCGStatement.Hide();
                _coordinatesGrid.DestroyPreviewDotController();
                if (_statementsCounter >= _c42Statements.Count - 1)
                {
                    _statementsCounter = -1;
                    _coordinatesGrid.ClearGrid();
                }
            }

            _statementsCounter++;
        }

        public override void Help(string variation, bool calledByHelper)
        {
            Dependencies.CoroutineHolder.StartCoroutine(HelpBlink(_currentCGStatement.StatementInfo.ReferencePoints));
            base.Help(variation, calledByHelper);
            SelectCoordinates();
        }

        private void VariationInitialSettings()
        {
            _coordinatesGrid = Dependencies.Resources.CoordinatesGridScript;
            _previewDot = Dependencies.Resources.PreviewDot;
            _multipleInputFields = Dependencies.MotorController.MultipleInputField;
            // A right coordinate is not frozen, so the fields clear for the next statement.
            for (int i = 0; i < _multipleInputFields.Inputs.Length; i++)
                _multipleInputFields.Inputs[i].CanBeOverwritten = true;

            _statementActions = new Dictionary<string, UnityAction>()
            {
                ["618"] = Variation618Statements,
                ["619"] = Variation619Statements,
                ["620"] = Variation620Statements,
            };

            Dependencies.MotorController.ChangeHelpsComposition(1);
            Dependencies.MotorController.ChangeStepComposition(1);
        }

        /// <summary>
        /// The motor selects its own field alone, so the coordinates' first field is selected here.
        /// </summary>
        private void SelectCoordinates()
        {
            if (_currentCGStatement.InputType == Motor2Controller.InputType.COORDINATES_INPUT_FIELD)
                _multipleInputFields.Inputs[0].InputField.ManualSelect();
        }

        /// <summary>
        /// A dot's coordinates, then those of a dot on its row and of one on its column.
        /// </summary>
        private void Variation618Statements()
        {
            _c42Statements = new List<UnityAction>
            {
                () => NextCoordinates().Initialize(StatementType.DOT_POSITION),
                () => NextCoordinates().InitializeFromCoordinate(Dot(0), RestrictionType.HORIZONTAL, StatementType.DOT_HORIZONTAL_COORDINATE),
                () => NextCoordinates().InitializeFromCoordinate(Dot(0), RestrictionType.VERTICAL, StatementType.DOT_VERTICAL_COORDINATE),
            };
        }

        /// <summary>
        /// A dot, a dot at a given distance from it, one on the second's column, and the distance
        /// between these two.
        /// </summary>
        private void Variation619Statements()
        {
            _c42Statements = new List<UnityAction>
            {
                () => NextCoordinates().Initialize(StatementType.DOT_POSITION),
                () => NextCoordinates().InitializeFromCoordinateAndDistance(Dot(0), Random.Range(1, MAX_DISTANCE + 1), StatementType.DOT_AT_DISTANCE),
                () => NextCoordinates().InitializeFromCoordinate(Dot(1), RestrictionType.VERTICAL, StatementType.DOT_VERTICAL_COORDINATE),
                () => NextDistance(Dot(1), Dot(2)),
            };
        }

        /// <summary>
        /// A dot and one on its row at an even distance, so that a dot lies halfway between them;
        /// then a dot at most and one at least a radius away from the first.
        /// </summary>
        private void Variation620Statements()
        {
            _c42Statements = new List<UnityAction>
            {
                () => NextCoordinates().Initialize(StatementType.DOT_POSITION),
                () => NextCoordinates().InitializeFromCoordinateAndDistance(Dot(0), BETWEEN_DISTANCE, StatementType.DOT_AT_DISTANCE, RestrictionType.HORIZONTAL),
                () => NextCoordinates().InitializeBetweenPoints(Dot(0), Dot(1), StatementType.DOT_BETWEEN_DOTS),
                () => NextCoordinates().InitializeInRadius(RADIUS, Dot(0), StatementType.DOT_AT_MAX_DISTANCE, RestrictionType.NONE),
                () => NextCoordinates().InitializeInRadius(RADIUS, Dot(0), StatementType.DOT_AT_MIN_DISTANCE, RestrictionType.NONE, false),
            };
        }

        private GridDot Dot(int index) => _coordinatesGrid.InstantiatedDots[index];

        private C42CoordinatesStatement NextCoordinates()
        {
            var statement = new C42CoordinatesStatement(_coordinatesGrid);
            _currentCGStatement = statement;
            return statement;
        }

        private void NextDistance(GridDot referenceDot, GridDot currentDot)
        {
            var statement = new C42DistanceStatement();
            statement.Initialize(referenceDot, currentDot, _coordinatesGrid.InstantiatedDots);
            _currentCGStatement = statement;
        }

        /// <summary>
        /// Flashes the grid lines through each reference dot, where its coordinates are read on
        /// the axes and along which distances are counted.
        /// </summary>
        private IEnumerator HelpBlink(GridDot[] dots)
        {
            var lines = new Dictionary<Image, Color>();
            foreach (GridDot dot in dots)
            {
                Image column = _coordinatesGrid.LinesAxisX[(int)dot.DotPosition.x].LineImage;
                Image row = _coordinatesGrid.LinesAxisY[(int)dot.DotPosition.y].LineImage;
                lines[column] = column.color;
                lines[row] = row.color;
            }

            for (int i = 0; i < BLINK_CYCLES; i++)
            {
                foreach (Image line in lines.Keys)
                    line.color = BLINK_COLOR;
                yield return new WaitForSeconds(BLINK_TIME);
                foreach (var line in lines)
                    line.Key.color = line.Value;
                yield return new WaitForSeconds(BLINK_TIME);
            }
        }
    }
}
