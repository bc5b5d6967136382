/*
 * Builds an axis-aligned rectangle or square on the coordinate grid, shows three of its corners,
 * and expects the fourth corner as the answer. The constructor fixes the shape type, and
 * Initialize then picks random sides and corners, stores the missing corner in _result and
 * publishes it in _results. UpdateResult replaces that answer only when the user's point matches
 * it exactly. EndStatement adds the fourth dot, orders all four around the perimeter and draws the
 * polygon, so it needs Initialize to have run first. SidesList and CurrentQuadrilateralType let
 * later statements reuse the generated shape.
 */
using System.Collections.Generic;
using UnityEngine;
using Contents.Motors.Commons;

namespace Contents.Motors.Motor2
{
    public class C43CompleteQuadrilater : C43BaseStatement
    {
        /// <summary>
        /// Random.Range with int arguments excludes its upper bound, so squares get sides 3 to 6
        /// and the longer rectangle side is 5 or 6.
        /// </summary>
        private const int MIN_SQUARE_SIDE = 3;
        private const int MAX_SQUARE_SIDE = 7;
        private const int MIN_RECTANGLE_SIDE = 5;
        private const int MAX_RECTANGLE_SIDE = 7;

        public enum QuadrilateralType
        {
            RECTANGLE,
            SQUARE
        }

        private const string VERTEX_STATEMENT_ID = "C328";
        private const string RECTANGLE_STATEMENT_ID = "S4499";
        private const string SQUARE_STATEMENT_ID = "S4498";

        /// <summary>
        /// Holds the expected fourth corner; EndStatement plots whatever this holds.
        /// </summary>
        private OrderedDoubleIntResult _result;
        private QuadrilateralType _currentQuadrilateralType;
        private List<Vector2> _rectangleVertex;
        private Vector2 _initialPoint;
        /// <summary>
        /// For a rectangle, index 0 is the vertical side and index 1 the horizontal side; for a
        /// square, only index 0 is filled.
        /// </summary>
        private List<int> _sidesList;
        private List<GridDot> _rectangleDots = new List<GridDot>();

        public List<int> SidesList => _sidesList;
        public QuadrilateralType CurrentQuadrilateralType => _currentQuadrilateralType;

        public C43CompleteQuadrilater(CoordinatesGrid coordinatesGrid, QuadrilateralType quadrilateralType)
        {
            _coordinatesGrid = coordinatesGrid;
            _statementInput = Motor2Controller.InputType.COORDINATES_INPUT_FIELD;

            _currentQuadrilateralType = quadrilateralType;
            _results = new List<Result>();
            _sidesList = new List<int>();
        }

        public override void Initialize()
        {
            _statementDots = new List<GridDot>();
            _rectangleVertex = new List<Vector2>();

            _currentStatementText.TextID = VERTEX_STATEMENT_ID;

            // The enum has two values and both cases are handled, so _result is always set before
            // it is wrapped into _results.
            switch (_currentQuadrilateralType)
            {
                case QuadrilateralType.RECTANGLE:
                    _currentStatementText.Parameters = new string[] { RECTANGLE_STATEMENT_ID };
                    InitializeRectangle();
                    break;
                case QuadrilateralType.SQUARE:
                    _currentStatementText.Parameters = new string[] { SQUARE_STATEMENT_ID };
                    InitializeSquare();
                    break;
            }

            _results = new List<Result>() { _result };
        }

        /// <summary>
        /// A wrong point returns early and leaves the generated answer in place; a matching point
        /// has the same coordinates as the stored answer.
        /// </summary>
        public override void UpdateResult(Result userDot)
        {
            if (!CheckResult(userDot as OrderedDoubleIntResult))
                return;

            _result = (OrderedDoubleIntResult)userDot;
            _results = new List<Result>() { _result };
        }

        public override void EndStatement()
        {
            AddDot(new Vector2(_result.FirstResult, _result.SecondResult));
            // DrawShape receives the dots in perimeter order, so the outline does not cross
            // itself.
            _rectangleDots = OrderRectangleDots(_statementDots);
            _coordinatesGrid.DrawShape(_rectangleDots, _polygonsInstanced);
            _polygonsInstanced++;
        }

        /// <summary>
        /// Example: A=(1,0) with sides [5,3] gives B=(1,5) above A, C=(4,0) to its right and the
        /// hidden corner D=(4,5). The corner's coordinates are whole numbers, so the int casts lose
        /// nothing.
        /// </summary>
        private void InitializeRectangle()
        {
            _sidesList.Add(Random.Range(MIN_RECTANGLE_SIDE, MAX_RECTANGLE_SIDE));
            // Range(2,4) yields 2 or 3, so the horizontal side is always shorter than the vertical
            // one.
            _sidesList.Add(Random.Range(2, 4));
            Vector2 pointA = new Vector2(Random.Range(0, 2), Random.Range(0, 2));
            Vector2 pointB = new Vector2(pointA.x, pointA.y + (float)_sidesList[0]);
            Vector2 pointC = new Vector2(pointA.x + (float)_sidesList[1], pointA.y);
            Vector2 pointD = new Vector2(pointA.x + (float)_sidesList[1], pointA.y + (float)_sidesList[0]);

            AddDot(pointA);
            AddDot(pointB);
            AddDot(pointC);

            _rectangleVertex.AddRange(new Vector2[] { pointA, pointB, pointC, pointD });
            _result = new OrderedDoubleIntResult((int)pointD.x, (int)pointD.y);
        }

        /// <summary>
        /// Same layout as the rectangle with one side length; for example A=(0,1) and side 4 give
        /// the hidden corner (4,5).
        /// </summary>
        private void InitializeSquare()
        {
            _sidesList.Add(Random.Range(MIN_SQUARE_SIDE, MAX_SQUARE_SIDE));
            Vector2 pointA = new Vector2(Random.Range(0, 2), Random.Range(0, 2));
            Vector2 pointB = new Vector2(pointA.x, pointA.y + (float)_sidesList[0]);
            Vector2 pointC = new Vector2(pointA.x + (float)_sidesList[0], pointA.y);
            Vector2 pointD = new Vector2(pointA.x + (float)_sidesList[0], pointA.y + (float)_sidesList[0]);

            AddDot(pointA);
            AddDot(pointB);
            AddDot(pointC);

            _rectangleVertex.AddRange(new Vector2[] { pointA, pointB, pointC, pointD });
            _result = new OrderedDoubleIntResult((int)pointD.x, (int)pointD.y);
        }

        /// <summary>
        /// Takes the leftmost dot, preferring the higher one on ties, then walks the corners by
        /// sharing y, then x, then y. For example, (1,0),(1,5),(4,0),(4,5) becomes
        /// (1,5),(4,5),(4,0),(1,0).
        /// </summary>
        private List<GridDot> OrderRectangleDots(List<GridDot> dotsToOrder)
        {
            List<GridDot> sortedDots = new List<GridDot>();
            GridDot firstDot = new GridDot();
            // Start value that any dot with x below 12 replaces on the first comparison.
            firstDot.DotPosition = new Vector2(12f, 0f);

            foreach (GridDot dot in dotsToOrder)
            {
                if (dot.DotPosition.x < firstDot.DotPosition.x)
                    firstDot = dot;
                else if (dot.DotPosition.x == firstDot.DotPosition.x && dot.DotPosition.y > firstDot.DotPosition.y)
                    firstDot = dot;
            }

            sortedDots.Add(firstDot);
            sortedDots.Add(dotsToOrder.Find(x => x.DotPosition.y == sortedDots[0].DotPosition.y && x != sortedDots[0]));
            sortedDots.Add(dotsToOrder.Find(x => x.DotPosition.x == sortedDots[1].DotPosition.x && x != sortedDots[1]));
            sortedDots.Add(dotsToOrder.Find(x => x.DotPosition.y == sortedDots[2].DotPosition.y && x != sortedDots[2]));

            return sortedDots;
        }

        private bool CheckResult(OrderedDoubleIntResult userDot) => userDot.FirstResult == _result.FirstResult && userDot.SecondResult == _result.SecondResult;
    }
}
