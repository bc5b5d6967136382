/*
 * Defines a follow-up statement that asks for a triangle's area by reusing data from the
 * C43RectangleAreaFromTriangle statement passed to the constructor. Initialize reads that
 * statement's dots and rectangle area when it runs, so they must already be filled in. It then
 * stores half the area as the single integer answer and highlights the triangle on the shared
 * grid.
 */
using Contents.Motors.Commons;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public class C43TriangleAreaFromRectangle : C43BaseStatement
    {
        private const string AREA_STATEMENT_ID = "C338";
        private const string TRIANGLE_STATEMENT_ID = "S4500";

        private C43RectangleAreaFromTriangle originalStatement;

        public Color ShapeColor { get; private set; }

        public C43TriangleAreaFromRectangle(C43RectangleAreaFromTriangle rectangleAreaFromTriangle, CoordinatesGrid coordinatesGrid)
        {
            _coordinatesGrid = coordinatesGrid;
            originalStatement = rectangleAreaFromTriangle;
            _statementInput = Motor2Controller.InputType.INPUT_FIELD;
            _statementDots = new List<GridDot>();
            _results = new List<Result>();
        }

        public override void Initialize()
        {
            _statementDots = originalStatement.StatementDots;
            // Integer division, so a rectangle area of 7 gives an expected answer of 3.
            _results.Add(new SingleIntResult(originalStatement.RectangleArea / 2));
            _currentStatementText.TextID = AREA_STATEMENT_ID;

            // GetRange needs at least three dots, and only those first three are recoloured.
            List<GridDot> drawableShapeDots = _statementDots.GetRange(0, 3);

            _coordinatesGrid.SetFrontShape(_coordinatesGrid.InstantiatedShapes[0]);
            _coordinatesGrid.ChangeDotsColor(drawableShapeDots, POSSIBLE_COLORS[0]);
            this.ShapeColor = POSSIBLE_COLORS[0];
            _currentStatementText.Parameters = new string[1] { TRIANGLE_STATEMENT_ID };
        }
    }
}
