using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using Core.TranslationModule;
using Core.TranslationModule.Components;

/*
 * Dot position                             = | Dot | is at the { Left, up, right, down } of { | Dot |, point { x, y }, segment }
 * Dot at distance                          = | Dot | is at | length | from { | Dot |, point { x, y }, segment }
 * Distance between points                  = The distance from { | Dot |, point { x, y }, segment } to { | Dot |, point { x, y }, segment } is | length |
 * Dot between dots                         = | Dot | is between | Dot | and { | Dot |, point { x, y }, segment }
 * Dot at max distance                      = | Dot | is at max distance from { | Dot |, point { x, y }, segment }
 * Dot at min distance                      = | Dot | is at min distance from { | Dot |, point { x, y }, segment
 * Dot horizontal (vertical) coordinate     = | Dot | is at { horizontal(x), vertical(y) } coordinate { regarding } | Dot |, point { x, y }, segment
 */


namespace Contents.Motors.Motor2
{
    /// <summary>
    /// Base for grid-dot position statements: it holds the dots shown with the statement, the
    /// expected results and the text parameters for each statement type.
    /// </summary>
    public class C42BaseStatement
    {
        #region Atributos Protegidos

        protected List<Commons.GridDot> _statementDots;

        protected List<Result> _statementResults;

        protected C42StatementInfo _statementInfo;

        protected Motor2Controller.InputType _inputType;

        protected Dictionary<StatementType, string> _statementsParameters;

        #endregion Atributos Protegidos

        #region Propiedades 

        public List<Result> StatementResults { get { return _statementResults; } }

        public C42StatementInfo StatementInfo { get { return _statementInfo; } }

        public Motor2Controller.InputType InputType { get { return _inputType; } }

        #endregion Propiedades

        #region Metodos

        public void Show()
        {
            foreach (Commons.GridDot dot in _statementDots) dot.gameObject.SetActive(true);
        }

        public void Hide()
        {
            foreach (Commons.GridDot dot in _statementDots) dot.gameObject.SetActive(false);
        }

        #endregion Metodos

        #region Tipos

        /// <summary>
        /// Maps dot letters to translation text ids, so labels follow the language. Only letters A
        /// to H have an entry.
        /// </summary>
        protected Dictionary<string, string> _dotCharactersIds = new Dictionary<string, string>()
        {
            { "A", "S4670" },
            { "B", "S4671" },
            { "C", "S4672" },
            { "D", "S4673" },
            { "E", "S4674" },
            { "F", "S4675" },
            { "G", "S4676" },
            { "H", "S4677" },
        };

        public struct StatementText
        {
            private string[] _parameters;

            public string TextID { get; set; }

            /// <summary>
            /// The setter copies the values into a new array and turns each one into a translation
            /// id. Values that parse as int go through the numeric overload, so "3" and 3 give the
            /// same id; anything else uses the string overload. Setting null throws.
            /// </summary>
            public string[] Parameters
            {
                get { return _parameters; }
                set
                {
                    this._parameters = new string[value.Length];
                    for (int i = 0; i < value.Length; i++)
                    {
                        if (int.TryParse(value[i], out int number)) _parameters[i] = TextTranslator.ValueToId(number);
                        else _parameters[i] = TextTranslator.ValueToId(value[i], false);
                    }
                }
            }
        }

        public struct C42StatementInfo
        {
            /// <summary>
            /// Distance is the mean distance from the current dot to the reference points, e.g.
            /// distances 2 and 4 give 3. With a null current dot it stays 0. An empty reference
            /// array divides by zero and gives NaN.
            /// </summary>
            public C42StatementInfo(Commons.GridDot[] referencePoints, Commons.GridDot currentDot, StatementText statementText)
            {
                ReferencePoints = referencePoints;
                CurrentPoint = currentDot;
                StatementText = statementText;
                Distance = 0f;

                if (currentDot != null)
                {
                    foreach (Commons.GridDot refPoint in referencePoints) Distance += Vector2.Distance(refPoint.DotPosition, currentDot.DotPosition);
                    Distance /= referencePoints.Length;
                }
            }
            /// <summary>
            /// Single-dot form: the dot is its own only reference and Distance is fixed at 0.
            /// </summary>
            public C42StatementInfo(Commons.GridDot currentDot, StatementText statementText)
            {
                CurrentPoint = currentDot;
                ReferencePoints = new Commons.GridDot[] { currentDot };
                Distance = 0f;
                StatementText = statementText;
            }
            public StatementText StatementText { get; private set; }

            public Commons.GridDot[] ReferencePoints { get; private set; }

            public Commons.GridDot CurrentPoint { get; private set; }

            public float Distance { get; private set; }
        }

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


        #endregion Tipos
    }
}
