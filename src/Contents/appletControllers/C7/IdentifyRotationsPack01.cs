/*
 * Supplies the first rotation pack: three statements, each giving the base figure as grid indices,
 * its pivot-and-angle pairs, a polygon type and a list of occupied sub-grid numbers. When the
 * generator loads a statement, LoadStatement adds extra selectable shapes that are not rotated
 * copies. For the rectangle statement these are two fixed slanted quadrilaterals. For the others
 * it is one shape of the statement's polygon type, placed in a randomly chosen sub-grid that is
 * not marked as occupied. None of these shapes joins the generator's correct list, so selecting
 * one makes the answer wrong.
 */
using System.Collections.Generic;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.GridGenerators;
using Contents.Widgets.Geopla.Shape;
using Contents.Widgets.Geopla.Tools;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Contents.AppletControllers.C7
{
    public class IdentifyRotationsPack01 : IdentifyRotationsStatementGenerator
    {
        /// <summary>
        /// Each entry holds four grid indices in (x, y) form, turned into world positions with the
        /// same x * PointBounds.x + y rule the generator uses.
        /// </summary>
        private List<Vector2[]> _nonOrthogonalRectangles;
        private SubGridGenerator _subGridGenerator;

        public IdentifyRotationsPack01()
        {
            // Posiciones de los poligonos no ortogonales
            List<Vector2[]> nonOrthogonalRectangles = new List<Vector2[]>
            {
                new[]
                {
                    new Vector2(0, 8),
                    new Vector2(1, 9),
                    new Vector2(3, 7),
                    new Vector2(2, 6)
                },
                new[]
                {
                    new Vector2(8, 5),
                    new Vector2(10, 7),
                    new Vector2(11, 6),
                    new Vector2(9, 4)
                }
            };
            _nonOrthogonalRectangles = nonOrthogonalRectangles;
            _subGridGenerator = new SubGridGenerator();
        }

        /// <summary>
        /// The third statement lists three pivot pairs and the first two list four; each needs at
        /// least two, because the generator picks two distinct entries.
        /// </summary>
        public override C7PackGenerator.C7Pack GeneratePack()
        {
            return new C7PackGenerator.C7Pack(new Vector2(12, 12), "S5083",
                new[]
                {
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(3, 3),
                            new Vector2(3, 5),
                            new Vector2(5, 5),
                            new Vector2(5, 3),
                        },
                        new []
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(4, 1), -90),
                            new KeyValuePair<Vector2, float>(new Vector2(4, 10), 90),
                            new KeyValuePair<Vector2, float>(new Vector2(7, 4), 180),
                            new KeyValuePair<Vector2, float>(new Vector2(1, 4), 90)
                        },
                        null,
                        null,
                        GPShape.PolygonTypes.NonOrthogonalSquare,
                        new[] {2, 5, 8, 13, 15}),
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(3, 3),
                            new Vector2(3, 5),
                            new Vector2(4, 5),
                            new Vector2(4, 3),
                        },
                        new []
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(4, 1), -90),
                            new KeyValuePair<Vector2, float>(new Vector2(7, 4), -90),
                            new KeyValuePair<Vector2, float>(new Vector2(4, 7), 180),
                            new KeyValuePair<Vector2, float>(new Vector2(1, 4), -90)
                        },
                        null,
                        null,
                        GPShape.PolygonTypes.NonOrthogonalRectangle,
                        new[] {0, 5, 7, 8, 10}),
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(3, 4),
                            new Vector2(4, 5),
                            new Vector2(5, 4),
                            new Vector2(4, 3),
                        },
                        new []
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(4, 1), -90),
                            new KeyValuePair<Vector2, float>(new Vector2(4, 7), 180),
                            new KeyValuePair<Vector2, float>(new Vector2(10, 4), -90)
                        },
                        null,
                        null,
                        GPShape.PolygonTypes.square,
                        new[] {5, 7, 8, 11})
                });
        }

        /// <summary>
        /// Runs after the base shape and rotated copies exist. It draws shapes with the same
        /// colour, flags and disabled vertex raycasts as the rotated copies, but they never count
        /// as correct answers.
        /// </summary>
        public override void LoadStatement(C7PackGenerator packGenerator, GPGeoplaController geoplaController, C7PackGenerator.C7Statement currentStatement, Vector2[] figurePoints)
        {
            if (currentStatement.PolygonToInstantiate == GPShape.PolygonTypes.NonOrthogonalRectangle)
            {
                // Both fixed quadrilaterals are always drawn for this polygon type, at the same
                // grid spots every time.
                for (int i = 0; i < _nonOrthogonalRectangles.Count; i++)
                {
                    Vector2[] gridFigurePoints =
                        new Vector2[_nonOrthogonalRectangles[i].Length];
                    for (int j = 0; j < gridFigurePoints.Length; j++)
                    {
                        Vector2 gridIndexes = _nonOrthogonalRectangles[i][j];
                        gridFigurePoints[j] = geoplaController.Grid.PointPositions[
                            (int)(gridIndexes.x * geoplaController.Grid.PointBounds.x) +
                            (int)gridIndexes.y];
                    }

                    GPShape originalShape = geoplaController.ShapeGenerator.Generate(gridFigurePoints,
                        GPVector2.Type.rubber,
                        geoplaController.GetColor(GPColorsTool.BucketColors.none), GPShape.PolygonTypes.none,
                        true, false, false, 
                        true);
                    originalShape.UpdateCollider();
                    originalShape.DisableAllVerticesRayCast();
                }

                // Returning here skips the sub-grid placement below.
                return;
            }
            
            // The grid is split into sub-grids, each passed whole to CreateGPShape as the area for
            // the new shape.
            var subGrids = _subGridGenerator.SubDivide(geoplaController.Grid.PointPositions, geoplaController.Grid.PointBounds, Vector2.one * 4, 3);
            bool pass = false;
            int index = 0;
            // Draws sub-grid numbers until one matches no entry of OccupiedSubGrids; with {5, 7,
            // 8, 11}, a draw of 7 repeats and a draw of 3 stops the loop.
            while (!pass)
            {
                index = Random.Range(0, subGrids.Count);
                for (int i = 0; i < currentStatement.OccupiedSubGrids.Length; i++)
                {
                    if (index == currentStatement.OccupiedSubGrids[i])
                    {
                        pass = false;
                        break;
                    }
                    // Set after each non-matching entry, so it stays true only if the loop reaches
                    // the end without a match.
                    pass = true;
                }
            }

            var originalShapePack2 = geoplaController.CreateGPShape(
                GPVector2.Type.rubber, currentStatement.PolygonToInstantiate, geoplaController.GetColor(GPColorsTool.BucketColors.none),
                subGrids[index], true, false);
            originalShapePack2.UpdateCollider();
            originalShapePack2.DisableAllVerticesRayCast();
        }
    }
}
