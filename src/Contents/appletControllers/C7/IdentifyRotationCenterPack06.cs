/*
 * Holds the fixed content of a five-statement rotation-center pack with angles of 90 or -90 and
 * coordinates from 0 to 4.
 */
using System.Collections.Generic;
using Contents.Widgets.Geopla.Shape;
using UnityEngine;

namespace Contents.AppletControllers.C7
{
    /// <summary>
    /// Supplies the Pack06 entry in the IdentifyRotationCenterGenerator dictionary.
    /// </summary>
    public class IdentifyRotationCenterPack06 : IdentifyRotationCenterStatementGenerator
    {
        /// <summary>
        /// Returns a newly built C7Pack, with fresh arrays, on every call.
        /// </summary>
        public override C7PackGenerator.C7Pack GeneratePack()
        {
            // Arguments follow the same order as the other packs: the 6, 6 pair, the id string,
            // then statements made of figure vertices, center and angle pairs, and null, null,
            // PolygonTypes.none, null. In four statements the center is a figure vertex. In the
            // third it is (2, 2), the midpoint of the edge from (3, 1) to (1, 3), since ((3 + 1) /
            // 2, (1 + 3) / 2) = (2, 2). The trailing comma after the first figure's last vertex is
            // legal in a C# array initializer and adds no point.
            return new C7PackGenerator.C7Pack(
                new Vector2(6, 6)
                , "S5087"
                , new[]
                {
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(0, 2), new Vector2(0, 3),
                            new Vector2(3, 3), new Vector2(3, 2),
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(3, 3), 90)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)

                    ,
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(0, 1), new Vector2(2, 4),
                            new Vector2(2, 2)
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(2, 2), -90)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)

                    ,
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(3, 1), new Vector2(1, 3),
                            new Vector2(2, 3)
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(2, 2), -90)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)

                    ,
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(2, 1), new Vector2(2, 2),
                            new Vector2(4, 2), new Vector2(4, 0)
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(2, 2), -90)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)

                    ,
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(1, 2), new Vector2(1, 3),
                            new Vector2(2, 4), new Vector2(3, 4)
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(3, 4), 90)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)
                }
            );
        }
    }
}
