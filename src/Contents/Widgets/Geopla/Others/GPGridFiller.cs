/*
 * Places one rubber polygon with a random colour on each generated subgrid of a geopla controller,
 * choosing types that fit. A table gives each type's minimum subgrid as rows by columns, which
 * CheckGridBigEnough compares against a subgrid's outer and inner lengths. FillGrid first hands
 * out the types that must appear, then fills the rest with random types. When a random pick is too
 * large, it falls back to a random type that fits.
 */
using System.Collections.Generic;
using Contents.Widgets.Geopla.Shape;
using UnityEngine;

namespace Contents.Widgets.Geopla.Others
{
    public class GPGridFiller
    {
        /// <summary>
        /// x is the minimum outer length (rows) and y the minimum inner length (columns). Example:
        /// trapezius needs 2 rows by 3 columns, so a 3 by 2 subgrid rejects it but accepts
        /// rectangle.
        /// </summary>
        private static Dictionary<GPShape.PolygonTypes, Vector2> _polygonMinimumSubgrids =
            new Dictionary<GPShape.PolygonTypes, Vector2>
            {
                {GPShape.PolygonTypes.square, new Vector2(2, 2)},
                {GPShape.PolygonTypes.triangleRectangle, new Vector2(2, 2)},
                {GPShape.PolygonTypes.triangleIsosceles, new Vector2(2, 2)},
                {GPShape.PolygonTypes.trapezius, new Vector2(2, 3)},
                {GPShape.PolygonTypes.triangleObtusangle, new Vector2(3, 2)},
                {GPShape.PolygonTypes.triangleScalane, new Vector2(3, 2)},
                {GPShape.PolygonTypes.rectangle, new Vector2(3, 2)},
                {GPShape.PolygonTypes.parallelogram, new Vector2(3, 3)},
                {GPShape.PolygonTypes.concaveQuad, new Vector2(3, 3)},
                {GPShape.PolygonTypes.triangleAcutangle, new Vector2(3, 3)},
                {GPShape.PolygonTypes.triangle, new Vector2(3, 3)},
                {GPShape.PolygonTypes.pentagon, new Vector2(3, 3)},
                {GPShape.PolygonTypes.trapezoid, new Vector2(3, 3)},
                {GPShape.PolygonTypes.NonOrthogonalSquare, new Vector2(3, 3)},
                {GPShape.PolygonTypes.hexagon, new Vector2(3, 4)},
                {GPShape.PolygonTypes.rhombus, new Vector2(4, 4)},
                {GPShape.PolygonTypes.quadrilateral, new Vector2(4, 4)},
                {GPShape.PolygonTypes.heptagon, new Vector2(4, 4)},
                {GPShape.PolygonTypes.octagon, new Vector2(4, 4)},
                {GPShape.PolygonTypes.NonOrthogonalRectangle, new Vector2(4, 4)},
            };

        /// <summary>
        /// Pool for random picks and for the fallback. triangle has a size entry above but is not
        /// in this pool, so it appears only when a caller passes it in.
        /// </summary>
        private static GPShape.PolygonTypes[] _polygonType = new GPShape.PolygonTypes[]
        {
            GPShape.PolygonTypes.concaveQuad,
            GPShape.PolygonTypes.heptagon,
            GPShape.PolygonTypes.hexagon,
            GPShape.PolygonTypes.octagon,
            GPShape.PolygonTypes.parallelogram,
            GPShape.PolygonTypes.pentagon,
            GPShape.PolygonTypes.rectangle,
            GPShape.PolygonTypes.rhombus,
            GPShape.PolygonTypes.square,
            GPShape.PolygonTypes.trapezius,
            GPShape.PolygonTypes.trapezoid,
            GPShape.PolygonTypes.triangleAcutangle,
            GPShape.PolygonTypes.triangleIsosceles,
            GPShape.PolygonTypes.triangleObtusangle,
            GPShape.PolygonTypes.triangleRectangle,
            GPShape.PolygonTypes.triangleScalane,
            GPShape.PolygonTypes.quadrilateral,
            GPShape.PolygonTypes.NonOrthogonalRectangle,
            GPShape.PolygonTypes.NonOrthogonalSquare,
        };

        /// <summary>
        /// Each subgrid gets exactly one shape. The list is sorted in place with SubgridComparer
        /// and then visited from its last element back to the first. Required types are placed in
        /// their given order, each on the first visited subgrid large enough for it. A subgrid too
        /// small for the pending type gets a random polygon while the type waits for the next
        /// subgrid, so a type that never fits is left out along with every type after it.
        /// </summary>
        public static void FillGrid(ref GPGeoplaController geopla, List<Vector2[][]> generatedSubGrids,
            GPShape.PolygonTypes[] polygonsToChooseFrom = null,
            params GPShape.PolygonTypes[] polygonTypesSureToAppear)
        {
            generatedSubGrids.Sort(new SubgridComparer());
            var order = new List<KeyValuePair<GPShape.PolygonTypes, Vector2>>();

            for (int j = 0; j < polygonTypesSureToAppear.Length; j++)
            {
                order.Add(new KeyValuePair<GPShape.PolygonTypes, Vector2>(polygonTypesSureToAppear[j], _polygonMinimumSubgrids[polygonTypesSureToAppear[j]]));
            }

            int assignedTypesSureToAppear = 0;
            for (int i = generatedSubGrids.Count - 1; i >= 0; i--)
            {
                if (assignedTypesSureToAppear < polygonTypesSureToAppear.Length)
                {
                    if (CheckGridBigEnough(generatedSubGrids[i], polygonTypesSureToAppear[assignedTypesSureToAppear]))
                    {
                        geopla.CreateGPShape(GPVector2.Type.rubber, polygonTypesSureToAppear[assignedTypesSureToAppear], geopla.GetRandomColorButton(), generatedSubGrids[i], true);
                        assignedTypesSureToAppear += 1;
                    }else
                    {
                        GenerateRandomPolygon(geopla, generatedSubGrids, i, polygonsToChooseFrom);
                    }
                }else
                {
                    GenerateRandomPolygon(geopla, generatedSubGrids, i, polygonsToChooseFrom);
                }
              
            }
        }

        /// <summary>
        /// Picks from polygonsToChooseFrom when it has entries, and from the full pool otherwise. A
        /// pick that does not fit is replaced by a random fitting type from the full pool, which
        /// may lie outside polygonsToChooseFrom.
        /// </summary>
        private static void GenerateRandomPolygon(GPGeoplaController geopla, List<Vector2[][]> generatedSubGrids, int i, GPShape.PolygonTypes[] polygonsToChooseFrom = null)
        {
            var selectedPolygonType = _polygonType[UnityEngine.Random.Range(0, _polygonType.Length)];
            if (polygonsToChooseFrom != null && polygonsToChooseFrom.Length > 0)
            {
                selectedPolygonType = polygonsToChooseFrom[UnityEngine.Random.Range(0, polygonsToChooseFrom.Length)];
            }

            if (!CheckGridBigEnough(generatedSubGrids[i], selectedPolygonType))
            {
                selectedPolygonType = GetSmallerPolygon(generatedSubGrids[i]);
            }
            geopla.CreateGPShape(GPVector2.Type.rubber, selectedPolygonType, geopla.GetRandomColorButton(), generatedSubGrids[i], true);
        }

        /// <summary>
        /// Reads the column count from the first row, so the subgrid needs at least one row. A type
        /// missing from the table makes the dictionary lookup throw KeyNotFoundException.
        /// </summary>
        private static bool CheckGridBigEnough(Vector2[][] currentSubgrid, GPShape.PolygonTypes polygonType)
        {
            Vector2 minimumSubgrid = _polygonMinimumSubgrids[polygonType];
            if (minimumSubgrid.x <= currentSubgrid.Length && minimumSubgrid.y <= currentSubgrid[0].Length)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws from the pool until a type fits. square, triangleRectangle and triangleIsosceles
        /// need only 2 by 2, so any subgrid at least that size ends the loop, but a smaller one
        /// never does.
        /// </summary>
        private static GPShape.PolygonTypes GetSmallerPolygon(Vector2[][] currentSubgrid)
        {
            GPShape.PolygonTypes polygonType = GPShape.PolygonTypes.none;
            do
            {
                polygonType = _polygonType[UnityEngine.Random.Range(0, _polygonType.Length)];
            } while (!CheckGridBigEnough(currentSubgrid, polygonType));

            return polygonType;
        }
    }
}
