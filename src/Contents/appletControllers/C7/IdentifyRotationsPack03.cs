/*
 * Supplies one hard-coded pack of three puzzle statements, plus the logic that picks a variant
 * when a statement is loaded. GeneratePack builds the pack from literals only, on a 12 by 12 size
 * vector. Each statement carries a vertex list, a list of position and angle pairs, and a table of
 * integer offsets paired with directions, with every entry tagged SymmetryAxis.Random.
 * LoadStatement draws a random index bounded by the current statement's SymmetryDirection length.
 * It passes that index, the figure points and the constant 3 to the pack generator's
 * InstantiateSymmetryShape. The class holds no fields, so the two overrides share nothing beyond
 * the arguments they receive.
 */
using System.Collections.Generic;
using static Contents.Widgets.Geopla.Shape.GPShape;
using UnityEngine;

namespace Contents.AppletControllers.C7
{
    /// <summary>
    /// Subclass of IdentifyRotationsStatementGenerator that declares only the GeneratePack and
    /// LoadStatement overrides. All it adds is the literal table below and the random variant
    /// choice made at load time.
    /// </summary>
    public class IdentifyRotationsPack03 : IdentifyRotationsStatementGenerator
    {
        /// <summary>
        /// Allocates a new C7Pack on every call, so changes a caller makes to one returned pack do
        /// not carry into the next. The statements come in a fixed order: a four-vertex figure,
        /// then two three-vertex figures that both start at vertex (6, 6). In each statement the
        /// third argument is null and the last two are PolygonTypes.none and null. PolygonTypes is
        /// reachable unqualified through the static using of GPShape. Vertex literals mix int and
        /// float forms such as (5, 8) and (5f, 6f); both convert to the same float components, so
        /// the mix changes nothing.
        /// </summary>
        public override C7PackGenerator.C7Pack GeneratePack()
        {
            // Each symmetry entry pairs an int array with a Direction array of the same length,
            // index by index. For example, {6, 3} with {Down, Right} couples 6 with Down and 3
            // with Right. Every offset used is 3, 6 or 9, apart from the first entry of the first
            // statement: its {0, 0} is paired with new Direction[2], which holds two default
            // values of the enum. The three tables hold 11, 12 and 11 entries. The angle lists
            // hold 4, 3 and 4 pairs and use only -90, 90 and 180; in the first statement, (4, 10)
            // maps to -90 and (7, 4) maps to 180.
            return new C7PackGenerator.C7Pack(new Vector2(12f, 12f), "S5083", new C7PackGenerator.C7Statement[]
            {
                new C7PackGenerator.C7Statement(new Vector2[]{new Vector2(3, 8), new Vector2(5, 8), new Vector2(5f, 6f), new Vector2(4f, 6f)}, new KeyValuePair<Vector2, float>[]{new KeyValuePair<Vector2, float>(new Vector2(4, 10), -90), new KeyValuePair<Vector2, float>(new Vector2(4, 4), 90), new KeyValuePair<Vector2, float>(new Vector2(7, 4), 180), new KeyValuePair<Vector2, float>(new Vector2(7, 7), -90)}, null, new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>[]
                {
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{ 0, 0 }, new C7PackGenerator.Direction[2])), 
                        new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  3 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down })), 
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  6 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down })), 
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  3,3 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right })), 
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{ 6, 3 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right })), 
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{ 9,3}, new C7PackGenerator.Direction[]{C7PackGenerator.Direction.Down, C7PackGenerator.Direction.Right})), 
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  6 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Right })), 
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  6,6 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  9,6 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  3,9}, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right })), 
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  9,9}, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right }))
                }
                , PolygonTypes.none, null),
                new C7PackGenerator.C7Statement(new Vector2[]{new Vector2(6, 6), new Vector2(8, 6), new Vector2(8, 7)}, new KeyValuePair<Vector2, float>[]{new KeyValuePair<Vector2, float>(new Vector2(4, 7), 180), new KeyValuePair<Vector2, float>(new Vector2(4, 4), 180), new KeyValuePair<Vector2, float>(new Vector2(7, 10), 90) }, null, new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>[]
                {
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  3 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  6 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  9 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  3 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Right })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  9 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Right })),

                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  3,3 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  6, 3 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  9,3}, new C7PackGenerator.Direction[]{C7PackGenerator.Direction.Down, C7PackGenerator.Direction.Right})),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  3,6 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  9,6 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  3,9}, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  6,9}, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right }))
                }
                , PolygonTypes.none, null),
                new C7PackGenerator.C7Statement(new Vector2[]{new Vector2(6, 6), new Vector2(8, 7), new Vector2(8, 8)}, new KeyValuePair<Vector2, float>[]{new KeyValuePair<Vector2, float>(new Vector2(4, 7), 90), new KeyValuePair<Vector2, float>(new Vector2(4, 4), 180), new KeyValuePair<Vector2, float>(new Vector2(7, 4), -90), new KeyValuePair<Vector2, float>(new Vector2(7, 10), 90) }, null, new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>[]
                {
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  3 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  6 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  9 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  3 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Right })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  6 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Right })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  9 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Right })),

                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  3,3 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  6, 3 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  3,6 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  9,6 }, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right })),
                    new KeyValuePair<C7PackGenerator.SymmetryAxis, KeyValuePair<int[], C7PackGenerator.Direction[]>>(C7PackGenerator.SymmetryAxis.Random, new KeyValuePair<int[], C7PackGenerator.Direction[]>(new int[]{  6,9}, new C7PackGenerator.Direction[]{ C7PackGenerator.Direction.Down ,C7PackGenerator.Direction.Right }))
                }
                , PolygonTypes.none, null),
            });
        }

        /// <summary>
        /// Runs for whichever statement the caller is showing. figurePoints are forwarded
        /// unchanged, and choosing the variant index is the only decision this override makes. The
        /// index comes from UnityEngine.Random, so loading the same statement twice can produce
        /// different shapes. Code that needs a repeatable result has to seed the generator with
        /// Random.InitState before this call.
        /// </summary>
        public override void LoadStatement(C7PackGenerator packGenerator, Widgets.Geopla.GPGeoplaController geoplaController, C7PackGenerator.C7Statement currentStatement, Vector2[] figurePoints)
        {
            // The int overload of Random.Range excludes its upper bound, so with 11 entries it
            // yields 0 through 10, one value per entry. Random resolves to UnityEngine.Random
            // because System.Collections.Generic is the only System namespace imported. An empty
            // SymmetryDirection array gives the range (0, 0), for which Unity returns 0, an index
            // with no matching entry.
            var indices = Random.Range(0, currentStatement.SymmetryDirection.Length);
            // The chosen index and the literal 3 are passed straight through; what
            // InstantiateSymmetryShape does with them is decided by the pack generator. Changing
            // the argument order or the value 3 changes the call for all three statements in this
            // pack, because each of them is loaded through this one line.
            packGenerator.InstantiateSymmetryShape(figurePoints, indices, 3);
        }
    }
}
