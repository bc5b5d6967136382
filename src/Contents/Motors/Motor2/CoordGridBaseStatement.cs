/*
 * Base for coordinate-grid statements. Subclasses fill the dot list, results, info, input type and
 * text-ID table, and readers get them through read-only properties. Show and Hide toggle the
 * GameObject of every dot in _statementDots, which must be assigned before either is called.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public abstract class CoordGridBaseStatement
    {
        protected List<GridDot> _statementDots;
        protected List<Result> _statementResults;
        protected CGStatementInfo _statementInfo;
        protected Motor2Controller.InputType _inputType;
        /// <summary>
        /// Each subclass fills this with its text ID per statement type.
        /// </summary>
        protected Dictionary<StatementType, string> _statementsParameters;
        /// <summary>
        /// Letter-to-text-ID table shared by subclasses; only letters A through H have entries.
        /// </summary>
        protected readonly Dictionary<string, string> _dotCharactersIds = new Dictionary<string, string>
        {
            ["A"] = "S4670",
            ["B"] = "S4671",
            ["C"] = "S4672",
            ["D"] = "S4673",
            ["E"] = "S4674",
            ["F"] = "S4675",
            ["G"] = "S4676",
            ["H"] = "S4677",
        };

        public List<Result> StatementResults { get { return _statementResults; } }

        public CGStatementInfo StatementInfo { get { return _statementInfo; } }
        public Motor2Controller.InputType InputType { get { return _inputType; } }

        public enum StatementType
        {
            DOT_POSITION,
            DOT_AT_DISTANCE,
            DISTANCE_BETWEEN_POINTS,
            DOT_BETWEEN_DOTS,
            DOT_AT_MAX_DISTANCE,
            DOT_AT_MIN_DISTANCE,
            DOT_HORIZONTAL_COORDINATE,
            DOT_VERTICAL_COORDINATE
        }

        public virtual void Show()
        {
            foreach (GridDot dot in _statementDots)
            {
                dot.gameObject.SetActive(true);
            }
        }

        public virtual void Hide()
        {
            foreach (GridDot dot in _statementDots)
            {
                dot.gameObject.SetActive(false);
            }
        }
    }
}
