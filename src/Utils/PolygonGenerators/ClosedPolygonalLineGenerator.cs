/*
 * Produces a closed outline of a randomly chosen polygon type that fits the given grid. It hands
 * vertex generation to the per-type generator table in GPGeoplaController, then repeats the first
 * vertex at the end. The constructor fills a table of minimum grid sizes and the list of candidate
 * types. Generate first confirms that some type fits, then draws types at random until it gets one
 * that does.
 */
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Shape;
using System.Collections.Generic;
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class ClosedPolygonalLineGenerator : IPolygonGenerator
    {
        /// <summary>
        /// Minimum grid size per type: x is compared with gridPoints.Length and y with
        /// gridPoints[0].Length. So (2, 3) needs at least 2 outer arrays of 3 points each.
        /// </summary>
        Dictionary<GPShape.PolygonTypes, Vector2> _polygonMinimumSubgrids;

        /// <summary>
        /// Candidate list for the random draw. Every entry must also have a key in the minimum-size
        /// table, or the lookup in CheckSubgridDimensions throws KeyNotFoundException.
        /// </summary>
        public GPShape.PolygonTypes[] _polygonType;

        public ClosedPolygonalLineGenerator()
        {
            var Poligonos = new Dictionary<GPShape.PolygonTypes, Vector2>();
            Poligonos.Add(GPShape.PolygonTypes.square,             new Vector2(2f, 2f));
            Poligonos.Add(GPShape.PolygonTypes.trapezius,          new Vector2(2f, 3f));
            Poligonos.Add(GPShape.PolygonTypes.parallelogram,      new Vector2(3f, 3f));
            Poligonos.Add(GPShape.PolygonTypes.concaveQuad,        new Vector2(3f, 3f));
            Poligonos.Add(GPShape.PolygonTypes.pentagon,           new Vector2(3f, 3f));
            Poligonos.Add(GPShape.PolygonTypes.trapezoid,          new Vector2(3f, 3f));
            Poligonos.Add(GPShape.PolygonTypes.hexagon,            new Vector2(3f, 4f));
            Poligonos.Add(GPShape.PolygonTypes.rhombus,            new Vector2(4f, 4f));
            Poligonos.Add(GPShape.PolygonTypes.rectangle,          new Vector2(4f, 4f));
            Poligonos.Add(GPShape.PolygonTypes.quadrilateral,      new Vector2(4f, 4f));
            Poligonos.Add(GPShape.PolygonTypes.heptagon,           new Vector2(4f, 4f));
            Poligonos.Add(GPShape.PolygonTypes.octagon,            new Vector2(4f, 4f));
            _polygonMinimumSubgrids = Poligonos;

            _polygonType = new GPShape.PolygonTypes[]{
               GPShape.PolygonTypes.square,
               GPShape.PolygonTypes.trapezius,
               GPShape.PolygonTypes.parallelogram,
               GPShape.PolygonTypes.concaveQuad,
               GPShape.PolygonTypes.pentagon,
               GPShape.PolygonTypes.trapezoid,
               GPShape.PolygonTypes.hexagon,

               GPShape.PolygonTypes.rhombus,
               GPShape.PolygonTypes.rectangle,
               GPShape.PolygonTypes.heptagon,
               GPShape.PolygonTypes.octagon,
               GPShape.PolygonTypes.quadrilateral,
            };
        }

        public Vector2[] Generate( Vector2[][] gridPoints, params int[] polygonArgs)
        {
            GPShape.PolygonTypes polygonType = GPShape.PolygonTypes.none;
            // Retries until a type fits; if the grid is smaller than 2x2 no type fits, so that
            // case is rejected before the loop.
            bool anyFits = false;
            foreach (var type in _polygonType)
                anyFits |= CheckSubgridDimensions(gridPoints, type);
            if (!anyFits)
                throw new System.ArgumentException("No polygon type fits the given subgrid.", "gridPoints");
            // Each draw is uniform over the candidates. On a 3x3 grid the loop keeps redrawing
            // until it hits one of the six types whose minimum is at most 3 by 3.
            do
            {
                int rand = Random.Range(0, _polygonType.Length);
                polygonType = _polygonType[rand];
                
            }
            while (!CheckSubgridDimensions(gridPoints,polygonType));

            // polygonArgs are passed unchanged to the chosen type's generator.
            Vector2[] vertexes = GPGeoplaController.POLYGON_GENERATORS[polygonType].Generate(gridPoints, polygonArgs);
            // Example: a four-vertex result becomes five points, the fifth equal to the first, so
            // the line closes on itself.
            int count = vertexes.Length+1;
            Vector2[] vertexesClosed = new Vector2[count];
            for (int i = 0; i < count-1; i++)
            {
                vertexesClosed[i] = vertexes[i];
            }

            vertexesClosed[count-1] = vertexes[0];

            return vertexesClosed;
        }
        private bool CheckSubgridDimensions(Vector2[][] currentSubgrid, GPShape.PolygonTypes polygonType)
        {
            var size = _polygonMinimumSubgrids[polygonType];
            // The && short-circuits, so an empty gridPoints fails the first test before
            // gridPoints[0] is read.
            if (size.x <= currentSubgrid.Length && size.y <= currentSubgrid[0].Length)
                return true;

            return false;

        }
    }
}
