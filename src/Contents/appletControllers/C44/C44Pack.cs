using Contents.Widgets.Geopla.Shape;
using UnityEngine;

namespace Contents.AppletControllers.C44
{
    /// <summary>
    /// Base of the grid path packs: each statement moves a shape a number of pins in one or two
    /// directions. InitializePack fills the flags and the statements.
    /// </summary>
    public abstract class C44Pack
    {
        public enum Direction
        {
            Up,
            Down,
            Left,
            Right
        }

        public class Statement
        {
            public string IdStatement { get; }
            public string IdEndStatement { get; }
            public int[] NumberOfPins { get; }
            public Direction[] Directions { get; }
            public bool IsExactPolygon { get; }
            public GPShape.PolygonTypes PolygonType { get; }
            public Vector2Int Subgrid { get; }
            public Vector2Int[] VertexPositions { get; }

            /// <summary>
            /// A shape drawn at the given (row, column) pins; its type follows from its vertex count.
            /// </summary>
            public Statement(string idStatement, string idEndStatement, int[] numberOfPins, Direction[] directions,
                bool isExactPolygon, params Vector2Int[] vertexPositions)
            {
                IdStatement = idStatement;
                IdEndStatement = idEndStatement;
                NumberOfPins = numberOfPins;
                Directions = directions;
                IsExactPolygon = isExactPolygon;
                VertexPositions = vertexPositions;
                PolygonType = vertexPositions.Length == 3 ? GPShape.PolygonTypes.triangle
                    : vertexPositions.Length == 4 ? GPShape.PolygonTypes.quadrilateral
                    : vertexPositions.Length >= 5 && vertexPositions.Length <= 10 ? (GPShape.PolygonTypes) vertexPositions.Length
                    : GPShape.PolygonTypes.none;
            }

            /// <summary>
            /// A random shape of the given type, placed in a subgrid of the given size.
            /// </summary>
            public Statement(string idStatement, string idEndStatement, int[] numberOfPins, Direction[] directions,
                GPShape.PolygonTypes polygonType, Vector2Int subgrid)
            {
                IdStatement = idStatement;
                IdEndStatement = idEndStatement;
                NumberOfPins = numberOfPins;
                Directions = directions;
                IsExactPolygon = false;
                PolygonType = polygonType;
                Subgrid = subgrid;
                VertexPositions = new Vector2Int[0];
            }
        }

        protected bool _hasTutorial;
        protected bool _hasFinalText;
        protected Statement[] _statements;

        public bool HasTutorial => _hasTutorial;
        public bool HasFinalText => _hasFinalText;
        public Statement[] Statements => _statements;

        public abstract void InitializePack();
    }
}
