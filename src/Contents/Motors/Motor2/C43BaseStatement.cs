/*
 * Base for a family of statements that place lettered dots on a CoordinatesGrid and group them
 * into polygons. Subclasses fill the grid and the dot list in Initialize and add dots through
 * AddDot. Input type, results, dots and text are exposed through read-only properties. Show and
 * Hide switch every dot's GameObject on or off, and EndStatement and UpdateResult are empty hooks
 * that subclasses may override.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public abstract class C43BaseStatement
    {
        protected Motor2Controller.InputType _statementInput;
        protected CoordinatesGrid _coordinatesGrid;
        protected List<GridDot> _statementDots;
        protected List<Result> _results;
        /// <summary>
        /// Counts the polygons placed so far and selects the color in AddDot, so all dots of one
        /// polygon share a color.
        /// </summary>
        protected int _polygonsInstanced;

        protected StatementText _currentStatementText = new StatementText();
        protected readonly string[] POSSIBLE_CHARACTERS = new string[] { "A", "B", "C", "D", "E", "F", "G", "H" };

        /// <summary>
        /// Turns a dot's letter into the text ID used when that dot is named in statement text.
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

        public Motor2Controller.InputType StatementInput { get { return _statementInput; } }
        public List<Result> Results { get { return _results; } }
        public List<GridDot> StatementDots { get { return _statementDots; } }
        public StatementText CurrentStatementText { get { return _currentStatementText; } }

        public int PolygonsInstanced { get { return _polygonsInstanced; } }


        public abstract void Initialize();


        public void Show()
        {
            foreach(GridDot dot in _statementDots)
            {
                dot.gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            foreach (GridDot dot in _statementDots)
            {
                dot.gameObject.SetActive(false);
            }
        }

        protected void AddDot(Vector2 newPoint)
        {
            // _coordinatesGrid and _statementDots must be set before this runs. The letter follows
            // the dot count, so a statement holds at most eight dots.
            _statementDots.Add(_coordinatesGrid.AddDot(newPoint, POSSIBLE_COLORS[_polygonsInstanced], POSSIBLE_CHARACTERS[_statementDots.Count]));
        }

        public virtual void EndStatement()
        {

        }

        public virtual void UpdateResult(Result newResult)
        {

        }
    }
}
