/*
 * Follows a triangle or quadrilateral statement and asks for one side length as a whole number,
 * reusing that statement's dots for display. Initialize reads data that the earlier statement's
 * Initialize produced, so it must run after it.
 */
using System.Collections.Generic;
using UnityEngine;
using Contents.Motors.Commons;

namespace Contents.Motors.Motor2
{
    public class C43EdgeDistance : C43BaseStatement
    {
        private const string TRIANGLE_STATEMENT_ID = "S4840";
        private const string RECTANGLE_STATEMENT_ID = "S4841";
        private const string SQUARE_STATEMENT_ID = "S4842";

        private C43BaseStatement originalStatement;

        public C43EdgeDistance(C43CompleteTriangle c43CompleteTriangle, CoordinatesGrid coordinatesGrid)
        {
            originalStatement = c43CompleteTriangle;
            _coordinatesGrid = coordinatesGrid;
        }

        public C43EdgeDistance(C43CompleteQuadrilater c43CompleteQuadrilater, CoordinatesGrid coordinatesGrid)
        {
            originalStatement = c43CompleteQuadrilater;
            _coordinatesGrid = coordinatesGrid;
        }

        public override void Initialize()
        {
            _statementDots = originalStatement.StatementDots;
            _statementInput = Motor2Controller.InputType.INPUT_FIELD;

            // The two constructors only accept these two types, so one branch always applies.
            if (originalStatement is C43CompleteTriangle cct)
            {
                // The base is axis-aligned with length 2, 4 or 6, so the int cast is exact.
                int distance = (int)Vector2.Distance(cct.TriangleDots[0], cct.TriangleDots[1]);
                _currentStatementText.TextID = TRIANGLE_STATEMENT_ID;
                _results = new List<Result>() { new SingleIntResult(distance) };
            }
            else if (originalStatement is C43CompleteQuadrilater cqt)
            {
                // For a rectangle this is the vertical side, 5 or 6 long; for a square it is the
                // only side, 3 to 6 long.
                _results = new List<Result>() { new SingleIntResult(cqt.SidesList[0]) };

                if (cqt.CurrentQuadrilateralType == C43CompleteQuadrilater.QuadrilateralType.SQUARE)
                    _currentStatementText.TextID = SQUARE_STATEMENT_ID;
                else
                    _currentStatementText.TextID = RECTANGLE_STATEMENT_ID;
            }
        }
    }
}
