/*
 * Supplies the second rotation pack: three statements, two with triangular base figures and one
 * with a four-point figure. Each lists four pivot-and-angle pairs and eleven entries that pair
 * sub-grid-style numbers with movement directions. Both sub-grid slots are null and the polygon
 * type is none, so Pack01's sub-grid placement has no data here. Instead, LoadStatement picks one
 * of the eleven direction entries at random and asks the pack generator to build translated shapes
 * from the base figure with it.
 */
using System.Collections.Generic;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Shape;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Contents.AppletControllers.C7
{
    /// <summary>
    /// Unlike Pack01, it keeps no state, so a single instance can serve any number of statement
    /// loads.
    /// </summary>
    public class IdentifyRotationsPack02 : IdentifyRotationsStatementGenerator
    {
        /// <summary>
        /// Every statement gives four pivot pairs, so the generator can always pick two different
        /// ones. Each direction entry pairs an int array with a Direction array of the same length,
        /// such as {3, 6} with {Up, Right}. The first and third statements use identical direction
        /// tables.
        /// </summary>
        public override C7PackGenerator.C7Pack GeneratePack()
        {
            return new C7PackGenerator.C7Pack(new Vector2(12, 12), "S5083",
                new[]
                {
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(9, 4),
                            new Vector2(11, 5),
                            new Vector2(11, 3),
                        },
                        new []
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(7, 7), 180),
                            new KeyValuePair<Vector2, float>(new Vector2(10, 1), 90),
                            new KeyValuePair<Vector2, float>(new Vector2(7, 4), 90),
                            new KeyValuePair<Vector2, float>(new Vector2(10, 7), 180)
                        },
                        new []
                        {
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3}, new []{C7PackGenerator.Direction.StayHere}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{6}, new []{C7PackGenerator.Direction.StayHere}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{9}, new []{C7PackGenerator.Direction.StayHere}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3}, new []{C7PackGenerator.Direction.Right}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3}, new []{C7PackGenerator.Direction.Left}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3, 6}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Right}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{6, 3}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Right}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{6, 3}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Left}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{9, 3}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Right}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{9, 6}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Right}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{9, 3}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Left})
                        },
                        null,
                        GPShape.PolygonTypes.none,
                        null
                        ),
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(6, 6),
                            new Vector2(8, 6),
                            new Vector2(8, 8),
                        },
                        new []
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(4, 4), 180),
                            new KeyValuePair<Vector2, float>(new Vector2(4, 7), 180),
                            new KeyValuePair<Vector2, float>(new Vector2(7, 4), -90),
                            new KeyValuePair<Vector2, float>(new Vector2(7, 10), 90),
                        },
                        new []
                        {
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3}, new []{C7PackGenerator.Direction.StayHere}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3}, new []{C7PackGenerator.Direction.Down}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3}, new []{C7PackGenerator.Direction.Right}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3}, new []{C7PackGenerator.Direction.Left}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{6}, new []{C7PackGenerator.Direction.Left}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3, 3}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Right}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{6, 3}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Right}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3, 3}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Left}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3, 6}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Left}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{6, 3}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Left}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3, 6}, new []{C7PackGenerator.Direction.Down, C7PackGenerator.Direction.Left})
                        },
                        null,
                        GPShape.PolygonTypes.none,
                        null),
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(9, 5),
                            new Vector2(10, 5),
                            new Vector2(11, 4),
                            new Vector2(11, 3),
                        },
                        new []
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(10, 1), 90),
                            new KeyValuePair<Vector2, float>(new Vector2(10, 7), 180),
                            new KeyValuePair<Vector2, float>(new Vector2(7, 4), 90),
                            new KeyValuePair<Vector2, float>(new Vector2(7, 7), 180)
                        },
                        new []
                        {
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3}, new []{C7PackGenerator.Direction.StayHere}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{6}, new []{C7PackGenerator.Direction.StayHere}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{9}, new []{C7PackGenerator.Direction.StayHere}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3}, new []{C7PackGenerator.Direction.Right}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3}, new []{C7PackGenerator.Direction.Left}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{3, 6}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Right}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{6, 3}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Right}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{6, 3}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Left}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{9, 3}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Right}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{9, 6}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Right}),
                            new KeyValuePair<int[], C7PackGenerator.Direction[]>(new []{9, 3}, new []{C7PackGenerator.Direction.Up, C7PackGenerator.Direction.Left})
                        },
                        null,
                        GPShape.PolygonTypes.none,
                        null),
                });
        }

        /// <summary>
        /// figurePoints holds the base figure already converted to world positions by the
        /// generator, and the extra shapes are added after the rotated copies have been drawn.
        /// </summary>
        public override void LoadStatement(C7PackGenerator packGenerator, GPGeoplaController geoplaController, C7PackGenerator.C7Statement currentStatement, Vector2[] figurePoints)
        {
            // Random.Range with int bounds excludes the upper bound, so for the eleven entries in
            // each statement here the index runs from 0 to 10.
            int randomIndex = Random.Range(0, currentStatement.TranslationDirection.Length);
            // The random index is passed on and used by C7PackGenerator's own
            // InstantiateTranslationShapes; this class adds no shapes itself.
            packGenerator.InstantiateTranslationShapes(figurePoints, randomIndex);
        }
    }
}
