/*
 * Asks for the area of the rectangle or square generated by a C43CompleteQuadrilater, reusing its
 * dots. The expected answer is computed from the sides that statement chose, so its Initialize
 * must have run first.
 */
using Contents.Motors.Commons;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public class C43QuadrilaterArea : C43BaseStatement
    {
        private const string RECTANGLE_STATEMENT_ID = "S4499";
        private const string SQUARE_STATEMENT_ID = "S4498";
        private const string AREA_STATEMENT_ID = "C327";

        private C43CompleteQuadrilater _originalStatement;

        public C43QuadrilaterArea(C43CompleteQuadrilater quadrilaterStatement)
        {
            _originalStatement = quadrilaterStatement;
            _statementInput = Motor2Controller.InputType.INPUT_FIELD;
            _statementDots = new List<GridDot>();
            _results = new List<Result>();
        }

        public override void Initialize()
        {
            _statementDots = _originalStatement.StatementDots;
            int rectangleArea = 0;
            _currentStatementText.TextID = AREA_STATEMENT_ID;

            switch (_originalStatement.CurrentQuadrilateralType)
            {
                case C43CompleteQuadrilater.QuadrilateralType.RECTANGLE:
                    // For example, sides [5,3] give 15.
                    rectangleArea = _originalStatement.SidesList[0] * _originalStatement.SidesList[1];
                    _currentStatementText.Parameters = new string[] { RECTANGLE_STATEMENT_ID };
                    break;

                case C43CompleteQuadrilater.QuadrilateralType.SQUARE:
                    // Pow works on floats, so the result is rounded back to an int; side 4 gives
                    // 16.
                    rectangleArea = Mathf.RoundToInt(Mathf.Pow(_originalStatement.SidesList[0], 2));
                    _currentStatementText.Parameters = new string[] { SQUARE_STATEMENT_ID };
                    break;
            }

            _results.Add(new SingleIntResult(rectangleArea));
        }
    }
}
