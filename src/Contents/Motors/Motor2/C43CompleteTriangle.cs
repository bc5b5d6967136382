/*
 * Places two random dots forming an axis-aligned base on the grid and asks for a third vertex that
 * makes a triangle of the requested kind. Initialize first builds the base in _triangleDots. It
 * then scans the grid for the first point that passes the type's rule and stores it as the
 * expected answer. UpdateResult accepts any point that passes the same rule, not only the scanned
 * one. EndStatement appends the accepted vertex, so TriangleDots holds three points afterwards,
 * which C43RectangleAreaFromTriangle reads, and then draws the triangle. Every rule also rejects
 * points on the base's line and points outside the grid.
 */
using Contents.Motors.Commons;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using static Contents.Motors.Commons.CoordinatesGrid;

namespace Contents.Motors.Motor2
{
    public class C43CompleteTriangle : C43BaseStatement
    {
        public enum TriangleType
        {
            ISOSCELES,
            RECTANGLE,
            SCALENE,
            OBSTUSANGLE,
            ACUTANGLE
        }

        private const string VERTEX_STATEMENT_ID = "C339";
        private const string ISOSCELES_TRIANGLE_ID = "S4509";
        private const string RECTANGLE_TRIANGLE_ID = "S4508";
        private const string SCALENE_TRIANGLE_ID = "S4512";
        private const string OBSTUSANGLE_TRIANGLE_ID = "S4510";
        private const string ACUTANGLE_TRIANGLE_ID = "S4511";

        private OrderedDoubleIntResult _result;
        private TriangleType _currentTriangleType;
        /// <summary>
        /// Index 0 is the initial point and index 1 the other base end. Index 2, the third vertex,
        /// is added only by EndStatement.
        /// </summary>
        private List<Vector2> _triangleDots;
        /// <summary>
        /// Anchor for the base, supplied by the caller.
        /// </summary>
        private Vector2 _initialPoint;

        public List<Vector2> TriangleDots => _triangleDots;
        public TriangleType CurrentTriangleType => _currentTriangleType;

        public C43CompleteTriangle(CoordinatesGrid coordinatesGrid, TriangleType triangleType, Vector2 initialPoint)
        {
            _coordinatesGrid = coordinatesGrid;
            _statementInput = Motor2Controller.InputType.COORDINATES_INPUT_FIELD;

            _currentTriangleType = triangleType;
            _initialPoint = initialPoint;
            _results = new List<Result>();
        }

        public override void Initialize()
        {
            // Yields 1 to 3, and GenerateTriangleLineDots doubles it, so the base is 2, 4 or 6
            // units long.
            int lineSize = Random.Range(1, 4);
            // This must run before the type switch, because every Check method reads
            // _triangleDots[0] and [1].
            GenerateTriangleLineDots(_initialPoint, lineSize);

            _currentStatementText.TextID = VERTEX_STATEMENT_ID;

            switch (_currentTriangleType)
            {
                case TriangleType.ISOSCELES:
                    InitializeIsosceles();
                    _currentStatementText.Parameters = new string[] { ISOSCELES_TRIANGLE_ID };
                    break;
                case TriangleType.RECTANGLE:
                    InitializeRectangle();
                    _currentStatementText.Parameters = new string[] { RECTANGLE_TRIANGLE_ID };
                    break;
                case TriangleType.SCALENE:
                    InitializeScalene();
                    _currentStatementText.Parameters = new string[] { SCALENE_TRIANGLE_ID };
                    break;
                case TriangleType.OBSTUSANGLE:
                    InitializeObtuseangle();
                    _currentStatementText.Parameters = new string[] { OBSTUSANGLE_TRIANGLE_ID };
                    break;
                case TriangleType.ACUTANGLE:
                    InitializeAcuteangle();
                    _currentStatementText.Parameters = new string[] { ACUTANGLE_TRIANGLE_ID };
                    break;
            }
        }

        /// <summary>
        /// Uses _result, so Initialize or an accepted UpdateResult must have set it; appending here
        /// is what gives TriangleDots its third entry.
        /// </summary>
        public override void EndStatement()
        {
            Vector2 triangleDot = new Vector2(_result.FirstResult, _result.SecondResult);
            AddDot(triangleDot);
            _triangleDots.Add(triangleDot);
            _coordinatesGrid.DrawShape(_statementDots, _polygonsInstanced);
            _polygonsInstanced++;
        }

        /// <summary>
        /// A point that fails the rule for the current type leaves the previous answer untouched.
        /// </summary>
        public override void UpdateResult(Result userDot)
        {
            Vector2 triangleDot = new Vector2(((OrderedDoubleIntResult)userDot).FirstResult, ((OrderedDoubleIntResult)userDot).SecondResult);
            bool correctDot = false;

            switch (_currentTriangleType)
            {
                case TriangleType.ISOSCELES:
                    correctDot = CheckIsoscelesTriangle(triangleDot);
                    break;
                case TriangleType.RECTANGLE:
                    correctDot = CheckRectangleTriangle(triangleDot);
                    break;
                case TriangleType.SCALENE:
                    correctDot = CheckScaleneTriangle(triangleDot);
                    break;
                case TriangleType.OBSTUSANGLE:
                    correctDot = CheckObtuseangleTriangle(triangleDot);
                    break;
                case TriangleType.ACUTANGLE:
                    correctDot = CheckAcuteangleTriangle(triangleDot);
                    break;
            }

            if (correctDot)
            {
                _result = (OrderedDoubleIntResult)userDot;
                _results = new List<Result>() { _result };
            }
        }

        /// <summary>
        /// Valid coordinates run from 0 up to one less than the number of grid lines on each axis.
        /// </summary>
        private bool InGridMargins(Vector2 checkedPoint) => checkedPoint.x >= 0 && checkedPoint.y >= 0 &&
                                                            checkedPoint.x < _coordinatesGrid.LinesAxisX.Length &&
                                                            checkedPoint.y < _coordinatesGrid.LinesAxisY.Length;

        /// <summary>
        /// Picks a horizontal or vertical base by a coin flip and steps away from the initial
        /// point. It steps toward 0 when the coordinate exceeds 6, otherwise away from 0. Example:
        /// A=(8,3) with separation 2 gives (4,3) horizontally or (8,7) vertically.
        /// </summary>
        private void GenerateTriangleLineDots(Vector2 pointA, int separationDistance)
        {
            _statementDots = new List<GridDot>();
            _triangleDots = new List<Vector2>();
            Vector2 pointB;
            int minAvailableDistance = 6;

            if (Random.Range(0f, 1f) > 0.5f)
                pointB = pointA.x > minAvailableDistance ? new Vector2(pointA.x - (separationDistance * 2.0f), pointA.y) : new Vector2(pointA.x + (separationDistance * 2.0f), pointA.y);
            else
                pointB = pointA.y > minAvailableDistance ? new Vector2(pointA.x, pointA.y - (separationDistance * 2.0f)) : new Vector2(pointA.x, pointA.y + (separationDistance * 2.0f));

            _triangleDots.Add(pointA);
            _triangleDots.Add(pointB);

            AddDot(pointA);
            AddDot(pointB);
        }

        /// <summary>
        /// False only when the point shares x with both base ends or y with both, meaning it lies
        /// on the base's axis-aligned line and would give a flat triangle. This also excludes the
        /// two base ends themselves.
        /// </summary>
        private bool ValidTrianglePositions(Vector2 checkedPosition) => (checkedPosition.x != _triangleDots[0].x ||
                                                                        checkedPosition.x != _triangleDots[1].x) &&
                                                                        (checkedPosition.y != _triangleDots[0].y ||
                                                                        checkedPosition.y != _triangleDots[1].y);

        /// <summary>
        /// Passes when any two side lengths match exactly. With base (0,0)-(4,0), the point (0,4)
        /// gives sides 4, 4 and about 5.66, so it passes.
        /// </summary>
        private bool CheckIsoscelesTriangle(Vector2 triangleDot)
        {
            Vector2 pointA = _triangleDots[0];
            Vector2 pointB = _triangleDots[1];
            Vector2 checkedPosition = triangleDot;
            float firstSideDistance = Mathf.Abs(Vector2.Distance(pointA, pointB));
            float secondSideDistance = Mathf.Abs(Vector2.Distance(pointA, checkedPosition));
            float thirdSideDistance = Mathf.Abs(Vector2.Distance(checkedPosition, pointB));

            // Exact float comparison works here because, for an apex over the base midpoint, both
            // distances come from the same squared terms.
            if (firstSideDistance == thirdSideDistance || secondSideDistance == thirdSideDistance || secondSideDistance == firstSideDistance)
            {
                if (ValidTrianglePositions(checkedPosition))
                    return InGridMargins(checkedPosition);
            }
            return false;
        }

        /// <summary>
        /// The right angle must sit at a base end: for a vertical base the point shares y with one
        /// end, and for a horizontal base it shares x. With base (0,0)-(4,0), the first match is
        /// (0,1).
        /// </summary>
        private bool CheckRectangleTriangle(Vector2 triangleDot)
        {
            Vector2 pointA = _triangleDots[0];
            Vector2 pointB = _triangleDots[1];
            Vector2 checkedPosition = triangleDot;

            if (pointA.x == pointB.x)
                return (checkedPosition.y == pointA.y || checkedPosition.y == pointB.y) && ValidTrianglePositions(checkedPosition) && InGridMargins(checkedPosition);

            return pointA.y == pointB.y && (checkedPosition.x == pointA.x || checkedPosition.x == pointB.x) && ValidTrianglePositions(checkedPosition) && InGridMargins(checkedPosition);
        }

        /// <summary>
        /// All three lengths must differ. With base (0,0)-(4,0), (0,0) fails because two lengths
        /// are 4, while (0,1) gives 4, 1 and about 4.12.
        /// </summary>
        private bool CheckScaleneTriangle(Vector2 triangleDot)
        {
            Vector2 pointA = _triangleDots[0];
            Vector2 pointB = _triangleDots[1];
            Vector2 checkedPosition = triangleDot;

            float firstSideDistance = Mathf.Abs(Vector2.Distance(pointA, pointB));
            float secondSideDistance = Mathf.Abs(Vector2.Distance(pointA, checkedPosition));
            float thirdSideDistance = Mathf.Abs(Vector2.Distance(checkedPosition, pointB));

            return firstSideDistance != thirdSideDistance && firstSideDistance != secondSideDistance && secondSideDistance != thirdSideDistance &&
                ValidTrianglePositions(checkedPosition) && InGridMargins(checkedPosition);
        }

        /// <summary>
        /// Vector2.Angle returns unsigned degrees from 0 to 180, so one angle above 90 makes the
        /// triangle obtuse.
        /// </summary>
        private bool CheckObtuseangleTriangle(Vector2 triangleDot)
        {
            Vector2 pointA = _triangleDots[0];
            Vector2 pointB = _triangleDots[1];
            Vector2 checkedPosition = triangleDot;
            float firstAngle = Mathf.Abs(Vector2.Angle(checkedPosition - pointA, pointB - pointA));
            float secondAngle = Mathf.Abs(Vector2.Angle(pointA - pointB, checkedPosition - pointB));
            float thirdAngle = Mathf.Abs(Vector2.Angle(pointA - checkedPosition, pointB - checkedPosition));

            if (secondAngle > 90 || firstAngle > 90 || thirdAngle > 90)
            {
                if (ValidTrianglePositions(checkedPosition))
                    return InGridMargins(checkedPosition);
            }
            return false;
        }

        /// <summary>
        /// All three angles must be strictly under 90 degrees, so right triangles are excluded.
        /// </summary>
        private bool CheckAcuteangleTriangle(Vector2 triangleDot)
        {
            Vector2 pointA = _triangleDots[0];
            Vector2 pointB = _triangleDots[1];
            Vector2 checkedPosition = triangleDot;
            float firstAngle = Mathf.Abs(Vector2.Angle(checkedPosition - pointA, pointB - pointA));
            float secondAngle = Mathf.Abs(Vector2.Angle(pointA - pointB, checkedPosition - pointB));
            float thirdAngle = Mathf.Abs(Vector2.Angle(pointA - checkedPosition, pointB - checkedPosition));

            return secondAngle < 90 && firstAngle < 90 && thirdAngle < 90 && ValidTrianglePositions(checkedPosition) && InGridMargins(checkedPosition);
        }

        /// <summary>
        /// Scans x first and then y, so the answer is the passing point with the lowest x and,
        /// within that column, the lowest y. If no point passes, _result and _results keep their
        /// previous values.
        /// </summary>
        private void InitializeIsosceles()
        {
            for (int i = 0; i < _coordinatesGrid.LinesAxisX.Length; i++)
            {
                for (int j = 0; j < _coordinatesGrid.LinesAxisY.Length; j++)
                {
                    if (CheckIsoscelesTriangle(new Vector2(i, j)))
                    {
                        _result = new OrderedDoubleIntResult(i, j);
                        _results = new List<Result>() { _result };
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same column-first scan using the right-angle rule.
        /// </summary>
        private void InitializeRectangle()
        {
            for (int i = 0; i < _coordinatesGrid.LinesAxisX.Length; i++)
            {
                for (int j = 0; j < _coordinatesGrid.LinesAxisY.Length; j++)
                {
                    if (CheckRectangleTriangle(new Vector2(i, j)))
                    {
                        _result = new OrderedDoubleIntResult(i, j);
                        _results = new List<Result>() { _result };
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same column-first scan using the all-sides-different rule.
        /// </summary>
        private void InitializeScalene()
        {
            for (int i = 0; i < _coordinatesGrid.LinesAxisX.Length; i++)
            {
                for (int j = 0; j < _coordinatesGrid.LinesAxisY.Length; j++)
                {
                    if (CheckScaleneTriangle(new Vector2(i, j)))
                    {
                        _result = new OrderedDoubleIntResult(i, j);
                        _results = new List<Result>() { _result };
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same column-first scan using the obtuse-angle rule.
        /// </summary>
        private void InitializeObtuseangle()
        {
            for (int i = 0; i < _coordinatesGrid.LinesAxisX.Length; i++)
            {
                for (int j = 0; j < _coordinatesGrid.LinesAxisY.Length; j++)
                {
                    if (CheckObtuseangleTriangle(new Vector2(i, j)))
                    {
                        _result = new OrderedDoubleIntResult(i, j);
                        _results = new List<Result>() { _result };
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same column-first scan using the acute-angle rule.
        /// </summary>
        private void InitializeAcuteangle()
        {
            for (int i = 0; i < _coordinatesGrid.LinesAxisX.Length; i++)
            {
                for (int j = 0; j < _coordinatesGrid.LinesAxisY.Length; j++)
                {
                    if (CheckAcuteangleTriangle(new Vector2(i, j)))
                    {
                        _result = new OrderedDoubleIntResult(i, j);
                        _results = new List<Result>() { _result };
                        return;
                    }
                }
            }
        }
    }
}
