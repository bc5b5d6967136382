/*
 * Extends a finished isosceles or right triangle into a rectangle and asks for that rectangle's
 * area. Initialize copies the triangle's dots and adds one or two corners depending on the
 * triangle's shape. It stores the area in RectangleArea and _results, orders the corners around
 * the perimeter, and draws and colors the rectangle as a new polygon. It needs the triangle's
 * EndStatement to have run, since TriangleDots[2] is read. For other triangle types no corners are
 * added and the area stays 0.
 */
using Contents.Motors.Commons;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public class C43RectangleAreaFromTriangle : C43BaseStatement
    {
        private const string AREA_STATEMENT_ID = "S4844";

        private C43CompleteTriangle _originalStatement;
        public int RectangleArea { get; private set; }
        public Color ShapeColor { get; private set; }

        private List<GridDot> _rectangleDots;

        public C43RectangleAreaFromTriangle(C43CompleteTriangle c43CompleteTriangle, CoordinatesGrid coordinatesGrid)
        {
            _originalStatement = c43CompleteTriangle;
            _coordinatesGrid = coordinatesGrid;
            _statementInput = Motor2Controller.InputType.INPUT_FIELD;
            _statementDots = new List<GridDot>();
            _results = new List<Result>();
            _rectangleDots = new List<GridDot>();
        }

        public override void Initialize()
        {
            _statementDots.AddRange(_originalStatement.StatementDots);
            _currentStatementText.TextID = AREA_STATEMENT_ID;

            // Continues the triangle's polygon counter, so the rectangle's shape index follows the
            // triangle's.
            _polygonsInstanced = _originalStatement.PolygonsInstanced;

            switch (_originalStatement.CurrentTriangleType)
            {
                case C43CompleteTriangle.TriangleType.ISOSCELES:
                    FromIsoscelesTriangle();
                    break;
                case C43CompleteTriangle.TriangleType.RECTANGLE:
                    FromRectangleTriangle();
                    break;
            }

            _results.Add(new SingleIntResult(RectangleArea));

            _rectangleDots = OrderRectangleDots(_rectangleDots);
            _coordinatesGrid.DrawShape(_rectangleDots, _polygonsInstanced);
            // Brings the grid's shape at index 1 to the front and colors the rectangle's dots with
            // the second palette color, which ShapeColor then exposes.
            _coordinatesGrid.SetFrontShape(_coordinatesGrid.InstantiatedShapes[1]);
            _coordinatesGrid.ChangeDotsColor(_rectangleDots, POSSIBLE_COLORS[1]);
            ShapeColor = POSSIBLE_COLORS[1];
            _polygonsInstanced++;
        }

        /// <summary>
        /// Takes the leftmost dot, preferring the highest on ties, then walks the corners by
        /// sharing y, then x, then y. For example, (0,0),(4,0),(0,4),(4,4) becomes
        /// (0,4),(4,4),(4,0),(0,0).
        /// </summary>
        private List<GridDot> OrderRectangleDots(List<GridDot> dotsToOrder)
        {
            List<GridDot> sortedDots = new List<GridDot>();
            GridDot firstDot = new GridDot();
            firstDot.DotPosition = new Vector2(12f, 0f);

            foreach (GridDot dot in dotsToOrder)
            {
                if (dot.DotPosition.x < firstDot.DotPosition.x)
                    firstDot = dot;
                else if (dot.DotPosition.x == firstDot.DotPosition.x && dot.DotPosition.y > firstDot.DotPosition.y)
                    firstDot = dot;
            }

            sortedDots.Add(firstDot);
            sortedDots.Add(dotsToOrder.Find(dot => dot.DotPosition.y == sortedDots[0].DotPosition.y && dot != sortedDots[0]));
            sortedDots.Add(dotsToOrder.Find(dot => dot.DotPosition.x == sortedDots[1].DotPosition.x && dot != sortedDots[1]));
            sortedDots.Add(dotsToOrder.Find(dot => dot.DotPosition.y == sortedDots[2].DotPosition.y && dot != sortedDots[2]));

            return sortedDots;
        }

        /// <summary>
        /// When the apex is equally far from both base ends, it sits over the midpoint, so two new
        /// corners at the apex's height close the rectangle. Otherwise the apex is aligned with one
        /// base end, and one corner opposite the other base end suffices.
        /// </summary>
        private void FromIsoscelesTriangle()
        {
            Vector2 origin = _originalStatement.TriangleDots[0];
            Vector2 lengthLimit = _originalStatement.TriangleDots[1];
            Vector2 referencePoint = _originalStatement.TriangleDots[2];
            Vector2 newDot;
            Vector2 secondNewDot;
            int area;
            float distanceTriangle = Mathf.Abs(Vector2.Distance(origin, lengthLimit));
            float distanceFromOriginToReference = Mathf.Abs(Vector2.Distance(lengthLimit, referencePoint));

            if (Mathf.Abs(Vector2.Distance(origin, referencePoint)) == distanceFromOriginToReference)
            {
                if (origin.y == lengthLimit.y)
                {
                    newDot = new Vector2(lengthLimit.x, referencePoint.y);
                    secondNewDot = new Vector2(origin.x, referencePoint.y);
                    // Example: base (0,0)-(4,0) with apex (2,3) adds (4,3) and (0,3), and the area
                    // is 3*4=12.
                    area = (int)(Mathf.Abs(referencePoint.y - origin.y) * distanceTriangle);
                }
                else
                {
                    newDot = new Vector2(referencePoint.x, origin.y);
                    secondNewDot = new Vector2(referencePoint.x, lengthLimit.y);
                    area = (int)(Mathf.Abs(referencePoint.x - origin.x) * distanceTriangle);
                }
                AddDot(newDot);
                AddDot(secondNewDot);
                _rectangleDots.AddRange(_statementDots);
                // Drops index 2, the apex in the triangle's dot order (base start, base end,
                // apex), so only the four rectangle corners remain.
                _rectangleDots.RemoveAt(2);
            }
            else
            {
                // Example: base (0,0)-(4,0) with apex (0,4) gives referer (4,0), the new corner
                // (4,4) and area 4*4=16.
                Vector2 referer = DefineReferencePoint(origin, lengthLimit, referencePoint);

                if (origin.y == lengthLimit.y)
                {
                    newDot = new Vector2(referer.x, referencePoint.y);
                    area = (int)(Mathf.Abs(referencePoint.y - referer.y) * distanceTriangle);
                }
                else
                {
                    newDot = new Vector2(referencePoint.x, referer.y);
                    area = (int)(Mathf.Abs(referencePoint.x - referer.x) * distanceTriangle);
                }
                AddDot(newDot);
                _rectangleDots.AddRange(_statementDots);
            }
            RectangleArea = area;
        }

        /// <summary>
        /// The right angle sits at the base end sharing a coordinate with C. The missing corner
        /// lies opposite the other end. Example: base (0,0)-(4,0) with C=(0,1) adds (4,1), and the
        /// area is 1*4=4.
        /// </summary>
        private void FromRectangleTriangle()
        {
            Vector2 pointA = _originalStatement.TriangleDots[0];
            Vector2 pointB = _originalStatement.TriangleDots[1];
            Vector2 pointC = _originalStatement.TriangleDots[2];
            Vector2 newDot;
            int area;

            float firstSideDistance = Mathf.Abs(Vector2.Distance(pointA, pointB));
            Vector2 referencePoint = DefineReferencePoint(pointA, pointB, pointC);

            if (pointA.y == pointB.y)
            {
                newDot = new Vector2(referencePoint.x, pointC.y);
                area = (int)(Mathf.Abs(pointC.y - pointA.y) * firstSideDistance);
            }
            else
            {
                newDot = new Vector2(pointC.x, referencePoint.y);
                area = (int)(Mathf.Abs(pointC.x - pointA.x) * firstSideDistance);
            }

            AddDot(newDot);
            _rectangleDots.AddRange(_statementDots);
            RectangleArea = area;
        }

        /// <summary>
        /// Returns the base end that is not aligned with C: pointB when C shares x or y with
        /// pointA, otherwise pointA.
        /// </summary>
        private Vector2 DefineReferencePoint(Vector2 pointA, Vector2 pointB, Vector2 pointC) => pointA.x == pointC.x || pointA.y == pointC.y ? pointB : pointA;
    }
}
