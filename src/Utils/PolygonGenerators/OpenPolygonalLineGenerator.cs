/*
 * Picks a random polygon type whose minimum subgrid size fits the given subgrid, then hands
 * generation to the generator the controller holds for that type. Sizes are compared as x against
 * gridPoints.Length and y against gridPoints[0].Length.
 */
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Shape;
using System.Collections.Generic;
using UnityEngine;

namespace Utils.PolygonGenerators
{
    public class OpenPolygonalLineGenerator : IPolygonGenerator
    {
        /// <summary>
        /// Minimum x by y sizes per type. Every type in _polygonType must have an entry here, or
        /// CheckSubgridDimensions throws KeyNotFoundException.
        /// </summary>
        private Dictionary<GPShape.PolygonTypes, Vector2> _polygonMinimumSubgrids = new Dictionary<GPShape.PolygonTypes, Vector2>()
         {{GPShape.PolygonTypes.square, new Vector2(2,2)},
          {GPShape.PolygonTypes.trapezius, new Vector2(2,3)},
          {GPShape.PolygonTypes.parallelogram, new Vector2(3,3)},
          {GPShape.PolygonTypes.concaveQuad, new Vector2(3,3)},
          {GPShape.PolygonTypes.pentagon, new Vector2(3,3)},
          {GPShape.PolygonTypes.trapezoid, new Vector2(3,3)},
          {GPShape.PolygonTypes.hexagon, new Vector2(3,4)},
          {GPShape.PolygonTypes.rhombus, new Vector2(4,4)},
          {GPShape.PolygonTypes.rectangle, new Vector2(4,4)},
          {GPShape.PolygonTypes.quadrilateral, new Vector2(4,4)},
          {GPShape.PolygonTypes.heptagon, new Vector2(4,4)},
          {GPShape.PolygonTypes.octagon, new Vector2(4,4)}};

        /// <summary>
        /// Each entry is equally likely per draw. For a 3 by 3 subgrid only the first six fit, so
        /// the loop below needs two draws on average.
        /// </summary>
        public GPShape.PolygonTypes[] _polygonType = new GPShape.PolygonTypes[]
        {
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
             GPShape.PolygonTypes.quadrilateral
        };

        public Vector2[] Generate(Vector2[][] gridPoints, params int[] polygonArgs)
        {
            GPShape.PolygonTypes polygonType = GPShape.PolygonTypes.none;
            // Retries until a type fits; a subgrid smaller than every minimum (below 2 by 2) is
            // rejected before the loop.
            if (!System.Array.Exists(_polygonType, type => CheckSubgridDimensions(gridPoints, type)))
                throw new System.ArgumentException("No polygon type fits the given subgrid.", "gridPoints");
            do
            {
                int randomIndex = Random.Range(0, _polygonType.Length);
                polygonType = _polygonType[randomIndex];
            }
            while (!CheckSubgridDimensions(gridPoints, polygonType));
            // Passes the same subgrid and arguments on, so the returned points come from that
            // type's generator, not from this class.
            return GPGeoplaController.POLYGON_GENERATORS[polygonType].Generate(gridPoints, polygonArgs);
        }

        bool CheckSubgridDimensions(Vector2[][] currentSubgrid, GPShape.PolygonTypes polygonType)
        {
            Vector2 polygonMinimumSubgrid = _polygonMinimumSubgrids[polygonType];
            // Both minimums must fit. A 3 by 4 subgrid passes hexagon (3,4) but fails octagon
            // (4,4).
            if (polygonMinimumSubgrid.x <= currentSubgrid.Length && polygonMinimumSubgrid.y <= currentSubgrid[0].Length)
                return true;
            else
                return false;
        }
    }
}
