/*
 * Builds grid-dot exercises that the player answers by typing coordinates. Each Initialize variant
 * resets the per-statement lists and copies the grid's existing dots into the statement. It then
 * picks a free position by the rule for the statement type, paints a new lettered, colored dot
 * there through the grid, and records the accepted answers as x,y pairs. Variants with reference
 * dots also count any existing dots that meet the same rule as correct. SetStatementParameters
 * then fills the shared text object, and a C42StatementInfo bundles the references, the new dot
 * and that text.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    /// <summary>
    /// One of the public Initialize methods must run before the inherited results, the info or
    /// PossibleCorrectDots are read, because AttributesInitialization is what creates those lists.
    /// </summary>
    public class C42CoordinatesStatement : CoordGridBaseStatement
    {
        /// <summary>
        /// Chooses the axis a generated position may move along relative to a reference dot. In the
        /// distance rules NONE allows both axes; in GetNewRestrictedCoordinate it matches no case
        /// and leaves the position at (0,0).
        /// </summary>
        public enum RestrictionType
        {
            NONE,
            VERTICAL,
            HORIZONTAL
        }

        private CoordinatesGrid _coordinatesGrid;
        /// <summary>
        /// Candidate cells at an exact axis distance from a reference dot;
        /// HandleDistanceRestrictionType rebuilds this list on every call, and the caller reads it
        /// right afterwards.
        /// </summary>
        private List<Vector2> _possiblePositions;
        /// <summary>
        /// Set only by the variants that take reference dots; AttributesInitialization does not
        /// clear it.
        /// </summary>
        private GridDot[] _referenceDots;

        private int _distanceRadius;

        /// <summary>
        /// Grid bounds shared by both axes. With 11 X-axis lines the maximum is 10, so valid
        /// coordinates run from 0 to 10.
        /// </summary>
        private int _minGridValue;
        private int _maxGridValue;

        /// <summary>
        /// Letter for each painted dot, indexed by how many dots the statement already holds; with
        /// eight entries a statement can hold at most eight dots.
        /// </summary>
        public readonly string[] POSSIBLE_CHARACTERS = new string[]
            {"A", "B", "C", "D", "E", "F", "G", "H"};

        /// <summary>
        /// Read at the same index as POSSIBLE_CHARACTERS, so a given letter always comes with the
        /// same color.
        /// </summary>
        public readonly Color[] POSSIBLE_COLORS = new Color[]
        {
            new Color(1f, 0.4f, 0.4f, 1f), //Reddesh
            new Color(0.4f, 1f, 0.55f, 1f), //Light green
            new Color(0.4f, 0.86f, 1f, 1f), //Light blue
            new Color(0.6f, 0.4f, 1f, 1f), //Light violet
            new Color(1f, 0.4f, 0.74f, 1f), //Lightish red
            new Color(1f, 0.8f, 0.4f, 1f), //Lightish Yellow
            new Color(0.3f, 0.5f, 0.8f, 1f), //Darkish blue
            new Color(0.94f, 0.62f, 0.36f, 1f) //Light orange
        };

        /// <summary>
        /// One text object is reused for every statement this instance builds;
        /// SetStatementParameters overwrites its ID and parameters each time.
        /// </summary>
        private StatementText _currentStatementText = new StatementText();

        private readonly string DOT_HORIZONTAL_COORDINATE_STATEMENT = "C296";
        private readonly string DOT_VERTICAL_COORDINATE_STATEMENT = "C297";
        private readonly string DOT_POSITION_STATEMENT = "C298";
        private readonly string DOT_AT_DISTANCE_STATEMENT = "C306";
        private readonly string DOT_BETWEEN_DOTS_STATEMENT = "C309";
        private readonly string DOT_AT_MAX_DISTANCE_STATEMENT = "C310";
        private readonly string DOT_AT_MIN_DISTANCE_STATEMENT = "C311";

        public StatementType CurrentStatementType { get; private set; }

        /// <summary>
        /// The dot the player is expected to point at, plus any existing dots that also fit the
        /// rule; the text parameters read its first entry.
        /// </summary>
        public List<GridDot> PossibleCorrectDots { get; private set; }

        public C42CoordinatesStatement(CoordinatesGrid coordinatesGrid) : base()
        {
            _coordinatesGrid = coordinatesGrid;
            _inputType = Motor2Controller.InputType.COORDINATES_INPUT_FIELD;
            _minGridValue = 0;
            _maxGridValue = (coordinatesGrid.LinesAxisX.Length - 1);
            
            // Text ID per statement type. DISTANCE_BETWEEN_POINTS has no entry here, so
            // SetStatementParameters cannot build text for that type.
            _statementsParameters = new Dictionary<StatementType, string>
            {
                [StatementType.DOT_HORIZONTAL_COORDINATE] = DOT_HORIZONTAL_COORDINATE_STATEMENT,
                [StatementType.DOT_VERTICAL_COORDINATE] = DOT_VERTICAL_COORDINATE_STATEMENT,
                [StatementType.DOT_POSITION] = DOT_POSITION_STATEMENT,
                [StatementType.DOT_AT_DISTANCE] = DOT_AT_DISTANCE_STATEMENT,
                [StatementType.DOT_BETWEEN_DOTS] = DOT_BETWEEN_DOTS_STATEMENT,
                [StatementType.DOT_AT_MAX_DISTANCE] = DOT_AT_MAX_DISTANCE_STATEMENT,
                [StatementType.DOT_AT_MIN_DISTANCE] = DOT_AT_MIN_DISTANCE_STATEMENT,
            };
        }

        public void Initialize(StatementType statementType)
        {
            AttributesInitialization(statementType);
            Vector2 possiblePosition;

            if (_coordinatesGrid.InstantiatedDots.Count > 0)
            {
                // When dots are already on the grid, keeps drawing until the position shares
                // neither a column nor a row with any of them. The loop ends only if a free row
                // and a free column exist within the drawn range.
                do
                {
                    // Unity's integer Random.Range excludes its upper bound, so these draws give
                    // values from 0 to _maxGridValue minus 1.
                    possiblePosition = new Vector2(Random.Range(_minGridValue, _maxGridValue),
                        (float)Random.Range(_minGridValue, _maxGridValue));
                } while (HasSameCoordinates(possiblePosition));

                // Existing dots are copied in before Paint so the new dot takes the next letter;
                // three dots A, B and C make it D.
                _statementDots.AddRange(_coordinatesGrid.InstantiatedDots);
            } else
            {
                // On an empty grid any drawn position is free, and the new dot becomes A.
                possiblePosition = new Vector2(Random.Range(_minGridValue, _maxGridValue),
                    (float)Random.Range(_minGridValue, _maxGridValue));
            }

            GridDot default_dot = Paint(possiblePosition);

            PossibleCorrectDots.Add(default_dot);
            SetResultAndStatement(default_dot);
        }

        /// <summary>
        /// Uses a dot already on the grid as the answer instead of painting one, so no letter or
        /// color is assigned here.
        /// </summary>
        public void InitializeSpawnedDot(GridDot spawnedDot, StatementType statementType)
        {
            AttributesInitialization(statementType);
            _statementDots.AddRange(_coordinatesGrid.InstantiatedDots);
            PossibleCorrectDots.Add(spawnedDot);
            SetResultAndStatement(spawnedDot);
        }

        /// <summary>
        /// The new dot shares the reference's column (VERTICAL) or row (HORIZONTAL). Its other
        /// coordinate is drawn among values that no existing dot uses.
        /// </summary>
        public void InitializeFromCoordinate(GridDot coordinate, RestrictionType restrictionType, StatementType statementType)
        {
            AttributesInitialization(statementType);

            _referenceDots = new[] { coordinate };

            _statementDots.AddRange(_coordinatesGrid.InstantiatedDots);

            Vector2 possiblePosition = GetNewRestrictedCoordinate(restrictionType, coordinate);

            GridDot default_dot = Paint(possiblePosition);

            PossibleCorrectDots.Add(default_dot);
            // Passing the reference array makes the info's Distance equal to the gap between the
            // reference and the new dot.
            SetResultAndStatement(default_dot, _referenceDots);
        }

        /// <summary>
        /// Places a dot exactly distanceBetweenDots cells from the reference along the allowed
        /// axes, then also accepts every existing dot that sits on one of those candidate cells.
        /// </summary>
        public void InitializeFromCoordinateAndDistance(GridDot coordinate, int distanceBetweenDots, StatementType statementType, RestrictionType restrictionType = RestrictionType.NONE)
        {
            AttributesInitialization(statementType);

            _referenceDots = new[] { coordinate };

            _statementDots.AddRange(_coordinatesGrid.InstantiatedDots);

            HandleDistanceRestrictionType(restrictionType, coordinate, distanceBetweenDots);
            
            Vector2 finalPosition;
            // Redraws until the candidate cell is unoccupied. The loop never ends if every
            // candidate is taken, and with no candidates the draw indexes an empty list.
            do
            {
                finalPosition = _possiblePositions[Random.Range(0, _possiblePositions.Count)];
            } while (_coordinatesGrid.InstantiatedDots.FindAll(dot => (dot.DotPosition == finalPosition)).Count != 0);

            GridDot final_dot = Paint(finalPosition);

            // PossibleCorrectDots is filled here before SetStatementParameters, which reads its
            // first entry for the distance text.
            for (int i = 0; i < _coordinatesGrid.InstantiatedDots.Count; i++)
            {
                if (_possiblePositions.Contains(_coordinatesGrid.InstantiatedDots[i].DotPosition))
                {
                    _statementResults.Add(new OrderedDoubleIntResult((int)_coordinatesGrid.InstantiatedDots[i].DotPosition.x,
                        (int)_coordinatesGrid.InstantiatedDots[i].DotPosition.y));
                    PossibleCorrectDots.Add(_coordinatesGrid.InstantiatedDots[i]);
                }
            }

            SetStatementParameters();
            _statementInfo = new C42StatementInfo(_referenceDots, final_dot, _currentStatementText);
        }

        public void InitializeBetweenPoints(GridDot originDot, GridDot endDot, StatementType statementType)
        {
            AttributesInitialization(statementType);

            _referenceDots = new[] { originDot, endDot };

            _statementDots.AddRange(_coordinatesGrid.InstantiatedDots);

            Vector2 middlePointPosition;
            // Half the gap on each axis is added to the endpoint the branch below picks. Example:
            // origin (2,3) and end (8,3) give (3,0), plus the origin, which is (5,3).
            middlePointPosition.x = Mathf.Abs(originDot.DotPosition.x - endDot.DotPosition.x) / 2;
            middlePointPosition.y = Mathf.Abs(originDot.DotPosition.y - endDot.DotPosition.y) / 2;

            // Integer Random.Range excludes 2, so the offset is -2, -1, 0 or 1.
            int offset = Random.Range(-2, 2);

            if ((originDot.DotPosition.y > endDot.DotPosition.y) || (originDot.DotPosition.x > endDot.DotPosition.x))
            {
                middlePointPosition += endDot.DotPosition;
            } else
            {
                middlePointPosition += originDot.DotPosition;
            }

            // Existing dots at exactly equal distance from both endpoints also count as answers.
            foreach (GridDot dot in _coordinatesGrid.InstantiatedDots)
            {
                if (CheckEquidistant(dot.DotPosition, originDot.DotPosition, endDot.DotPosition))
                {
                    _statementResults.Add(new OrderedDoubleIntResult((int)dot.DotPosition.x, (int)dot.DotPosition.y));
                }
            }

            // The offset is applied after the results are collected, so the painted dot may sit
            // off the midpoint; it is still added as an answer by SetResultAndStatement.
            middlePointPosition = AddedOffsetPosition(middlePointPosition, offset, originDot, endDot);
            GridDot middle_dot = Paint(middlePointPosition);

            PossibleCorrectDots.Add(middle_dot);
            SetResultAndStatement(middle_dot, _referenceDots);
        }

        /// <summary>
        /// With inRadius true the dot goes within radius of the origin along one axis. With false
        /// it goes anywhere at least radius away, and the results then hold every other existing
        /// dot on that same side of the radius.
        /// </summary>
        public void InitializeInRadius(float radius, GridDot originDot, StatementType statementType, RestrictionType restrictionType, bool inRadius = true)
        {
            AttributesInitialization(statementType);

            _statementDots.AddRange(_coordinatesGrid.InstantiatedDots);

            _referenceDots = new[] { originDot };
            GridDot radius_dot;
            Vector2 finalPosition = GenerateRadiusDotPosition(inRadius, radius, restrictionType, originDot);

            radius_dot = Paint(finalPosition);
            // Must be stored before SetStatementParameters, which reads it for the max/min
            // distance text; a radius of 3.7 becomes 3.
            _distanceRadius = (int)radius;

            AddRadiusDotsToResults(originDot, inRadius, radius);

            SetStatementParameters();
            _statementInfo = new C42StatementInfo(_referenceDots, radius_dot, _currentStatementText);
        }

        /// <summary>
        /// Replaces the three lists rather than clearing them, so each Initialize starts with no
        /// answers even when the instance is reused.
        /// </summary>
        private void AttributesInitialization(StatementType statementType)
        {
            _statementDots = new List<GridDot>();
            PossibleCorrectDots = new List<GridDot>();
            _statementResults = new List<Result>();

            CurrentStatementType = statementType;
        }

        /// <summary>
        /// For a pair on the same row the offset moves the point vertically; for a pair on the same
        /// column it moves it horizontally. Each move is kept only if it stays on the grid and
        /// lands on a free cell; otherwise the input is returned unchanged.
        /// </summary>
        private Vector2 AddedOffsetPosition(Vector2 initialPosition, float addedOffset, GridDot originDot, GridDot endDot)
        {
            Vector2 checkPosition = initialPosition;
            Vector2 statementDot = initialPosition;

            if (originDot.DotPosition.y == endDot.DotPosition.y)
            {
                checkPosition.y += addedOffset;
                statementDot = CheckIfInMargins(checkPosition) && !IsInstantiated(checkPosition) ? checkPosition : statementDot;
            } 
           
            if (originDot.DotPosition.x == endDot.DotPosition.x)
            {
                checkPosition.x += addedOffset;
                statementDot = CheckIfInMargins(checkPosition) && !IsInstantiated(checkPosition) ? checkPosition : statementDot;
            }

            return statementDot;
        }
        /// <summary>
        /// In-radius mode draws a whole distance from 1 to radius inclusive and keeps only the free
        /// axis candidates at that distance; if all of them are occupied, the draw indexes an empty
        /// list. Out-of-radius mode redraws until the cell is free and at least radius away in
        /// Euclidean distance.
        /// </summary>
        private Vector2 GenerateRadiusDotPosition(bool inRadius, float radius, RestrictionType restrictionType, GridDot originDot)
        {
            Vector2 finalPosition;
            if (inRadius)
            {
                int newDistance = Random.Range(1, (int)radius + 1);
                HandleDistanceRestrictionType(restrictionType, originDot, newDistance);

                List<Vector2> availablePositions = new List<Vector2>();
                // A copy is filtered so that _possiblePositions itself keeps every candidate.
                availablePositions.AddRange(_possiblePositions);

                foreach (GridDot dot in _coordinatesGrid.InstantiatedDots)
                {
                    if (_possiblePositions.Contains(dot.DotPosition))
                    {
                        availablePositions.Remove(dot.DotPosition);
                    }
                }

                finalPosition = availablePositions[Random.Range(0, availablePositions.Count)];
            }
            else {
                do
                {
                    finalPosition = new Vector2(Random.Range(_minGridValue, _maxGridValue),
                    (float)Random.Range(_minGridValue, _maxGridValue));
                } while (IsInstantiated(finalPosition) || Mathf.Abs(Vector2.Distance(finalPosition,
                    originDot.DotPosition)) < radius);
            }

            return finalPosition;
        }
        /// <summary>
        /// The origin is always skipped, and a dot at exactly radius counts in both modes because
        /// both comparisons include equality. Example: with origin (5,5) and radius 3, (5,8)
        /// qualifies in both modes, while (7,7), about 2.83 away, qualifies only in radius.
        /// </summary>
        private void AddRadiusDotsToResults(GridDot originDot, bool inRadius, float radius)
        {
            foreach (GridDot dot in _coordinatesGrid.InstantiatedDots)
            {
                if ((dot != originDot) && inRadius && Mathf.Abs(Vector2.Distance(originDot.DotPosition, dot.DotPosition)) <= radius)
                {
                    _statementResults.Add(new OrderedDoubleIntResult((int)dot.DotPosition.x, (int)dot.DotPosition.y));
                    PossibleCorrectDots.Add(dot);
                }
                else if ((dot != originDot) && !inRadius && Mathf.Abs(Vector2.Distance(originDot.DotPosition, dot.DotPosition)) >= radius)
                {
                    _statementResults.Add(new OrderedDoubleIntResult((int)dot.DotPosition.x, (int)dot.DotPosition.y));
                    PossibleCorrectDots.Add(dot);
                }
            }
        }

        /// <summary>
        /// Compares floats with ==, so only exact ties pass. Example: (5,1) is about 3.61 from both
        /// (2,3) and (8,3).
        /// </summary>
        private bool CheckEquidistant(Vector2 checkedPoint, Vector2 origin, Vector2 end)
        {
            return (Mathf.Abs(Vector2.Distance(checkedPoint, origin)) == Mathf.Abs(Vector2.Distance(checkedPoint, end)));
        }

        /// <summary>
        /// Inclusive bounds on both axes, matching grid values from 0 to _maxGridValue.
        /// </summary>
        private bool CheckIfInMargins(Vector2 position)
        {
            return (position.x <= _maxGridValue) && (position.x >= _minGridValue) && (position.y <= _maxGridValue) &&
                (position.y >= _minGridValue);
        }

        /// <summary>
        /// True when any existing dot shares the x or the y value, so Initialize rejects whole rows
        /// and columns, not only occupied cells.
        /// </summary>
        private bool HasSameCoordinates(Vector2 nenCoordinates)
        {
            return (_coordinatesGrid.InstantiatedDots.FindAll(x => (x.DotPosition.x == nenCoordinates.x ||
             x.DotPosition.y == nenCoordinates.y)).Count > 0);
        }

        private bool IsInstantiated(Vector2 newCoordinates)
        {
            return _coordinatesGrid.InstantiatedDots.FindAll(x => (x.DotPosition.x == newCoordinates.x
              && x.DotPosition.y == newCoordinates.y)).Count > 0;
        }

        /// <summary>
        /// The info holds the dot as its own only reference, so its Distance is 0.
        /// </summary>
        private void SetResultAndStatement(GridDot newDot)
        {
            SetStatementParameters();
            _statementInfo = new C42StatementInfo(newDot, _currentStatementText);
            _statementResults.Add(new OrderedDoubleIntResult((int)newDot.DotPosition.x, (int)newDot.DotPosition.y));
        }

        /// <summary>
        /// The answer is appended last, after any extra answers the caller collected earlier.
        /// </summary>
        private void SetResultAndStatement(GridDot newDot, GridDot[] references)
        {
            SetStatementParameters();
            _statementInfo = new C42StatementInfo(references, newDot, _currentStatementText);
            _statementResults.Add(new OrderedDoubleIntResult((int)newDot.DotPosition.x, (int)newDot.DotPosition.y));
        }

        /// <summary>
        /// Both lookups use _statementDots.Count before the new dot is added, so the nth dot gets
        /// the nth letter and color.
        /// </summary>
        private GridDot Paint(Vector2 newCoordinates)
        {
            GridDot newDot = _coordinatesGrid.AddDot(newCoordinates, POSSIBLE_COLORS[_statementDots.Count], POSSIBLE_CHARACTERS[_statementDots.Count]);
            _statementDots.Add(newDot);

            return newDot;
        }

        /// <summary>
        /// The +1 here makes _maxGridValue itself drawable. Each loop needs at least one row or
        /// column value that no existing dot uses, or it never ends.
        /// </summary>
        private Vector2 GetNewRestrictedCoordinate(RestrictionType restrictionType, GridDot originDot)
        {
            Vector2 resultCoordinate = new Vector2();
            Vector2 referenceCoord = originDot.DotPosition;
            switch (restrictionType)
            {
                case RestrictionType.VERTICAL:
                    resultCoordinate.x = referenceCoord.x;
                    do
                    {
                        resultCoordinate.y = Random.Range(_minGridValue, _maxGridValue + 1);
                    } while (_coordinatesGrid.InstantiatedDots.FindAll(dot => (dot.DotPosition.y == resultCoordinate.y)).Count > 0);
                    break;

                case RestrictionType.HORIZONTAL:
                    do
                    {
                        resultCoordinate.x = Random.Range(_minGridValue, _maxGridValue + 1);
                    } while (_coordinatesGrid.InstantiatedDots.FindAll(dot => (dot.DotPosition.x == resultCoordinate.x)).Count > 0);
                    resultCoordinate.y = referenceCoord.y;
                    break;
            }

            return resultCoordinate;
        }

        /// <summary>
        /// Example: reference (3,8), distance 4, max 10, NONE; only (7,8) and (3,4) stay on the
        /// grid, because 12 and -1 fall outside it.
        /// </summary>
        private void HandleDistanceRestrictionType(RestrictionType restrictionType, GridDot referenceCoordinate, float distanceBetweenDots)
        {
            _possiblePositions = new List<Vector2>();
            Vector2 initialPoint = referenceCoordinate.DotPosition;

            //If the restriction is none or horizontal, evaluates its conditions to move horizontally.
            if ((restrictionType == RestrictionType.NONE) || (restrictionType == RestrictionType.HORIZONTAL))
            {
                HorizontalDistanceConditions(initialPoint, distanceBetweenDots);
            }

            //If the restriction is none or vertical, evaluates its conditions to move vertically.
            if ((restrictionType == RestrictionType.NONE) || (restrictionType == RestrictionType.VERTICAL))
            {
                VerticalDistanceConditions(initialPoint, distanceBetweenDots);
            }
        }

        //Checks wether it is possible to move horizontally and adds the new position correspondingly.
        private void HorizontalDistanceConditions(Vector2 initialPoint, float distanceBetweenDots)
        {
            Vector2 possibleVector;
            // Each direction is added only if it stays within bounds, so a reference near an edge
            // yields fewer than four candidates.
            if (initialPoint.x + distanceBetweenDots <= _maxGridValue)
            {
                possibleVector = initialPoint;
                possibleVector.x = initialPoint.x + distanceBetweenDots;
                _possiblePositions.Add(possibleVector);
            }

            if (initialPoint.x - distanceBetweenDots >= _minGridValue)
            {
                possibleVector = initialPoint;
                possibleVector.x = initialPoint.x - distanceBetweenDots;
                _possiblePositions.Add(possibleVector);
            }
        }

        //Checks wether it is possible to move vertically and adds the new position correspondingly.
        private void VerticalDistanceConditions(Vector2 initialPoint, float distanceBetweenDots)
        {
            Vector2 possibleVector;
            if (initialPoint.y + distanceBetweenDots <= _maxGridValue)
            {
                possibleVector = initialPoint;
                possibleVector.y = initialPoint.y + distanceBetweenDots;
                _possiblePositions.Add(possibleVector);
            }

            if (initialPoint.y - distanceBetweenDots >= _minGridValue)
            {
                possibleVector = initialPoint;
                possibleVector.y = initialPoint.y - distanceBetweenDots;
                _possiblePositions.Add(possibleVector);
            }
        }

        /// <summary>
        /// Each dot's letter is turned into a text ID through _dotCharactersIds, so every letter
        /// read here must be one of A to H.
        /// </summary>
        private void SetStatementParameters()
        {
            _currentStatementText.TextID = _statementsParameters[CurrentStatementType];
            switch (CurrentStatementType)
            {
                case StatementType.DOT_POSITION:
                case StatementType.DOT_HORIZONTAL_COORDINATE:
                case StatementType.DOT_VERTICAL_COORDINATE:
                    // The position and single-coordinate types name only the answer dot.
                    _currentStatementText.Parameters = new string[] { _dotCharactersIds[PossibleCorrectDots[0].DotText.text] };
                    break;
                case StatementType.DOT_AT_DISTANCE:
                    // Truncated to int; for axis-aligned placements the distance is already whole,
                    // so (3,8) to (3,4) gives 4.
                    int distance = (int)Mathf.Abs(Vector2.Distance(_referenceDots[0].DotPosition, PossibleCorrectDots[0].DotPosition));
                    _currentStatementText.Parameters = new string[] { Utils.UtilFunctions.NumberToString(distance),
                        _dotCharactersIds[_referenceDots[0].DotText.text] };
                    break;
                case StatementType.DOT_BETWEEN_DOTS:
                    _currentStatementText.Parameters = new string[] { _dotCharactersIds[_referenceDots[0].DotText.text],
                        _dotCharactersIds[_referenceDots[1].DotText.text] };
                    break;

                case StatementType.DOT_AT_MAX_DISTANCE:
                case StatementType.DOT_AT_MIN_DISTANCE:
                    _currentStatementText.Parameters = new string[] { _dotCharactersIds[_referenceDots[0].DotText.text],
                        Utils.UtilFunctions.NumberToString(_distanceRadius) };
                    break;
            }
        }
    }
}
