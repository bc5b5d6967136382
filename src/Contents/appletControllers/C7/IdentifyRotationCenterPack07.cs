/*
 * Holds a four-statement rotation-center pack whose centers never coincide with a figure vertex,
 * with angles of 90 or -90.
 */
using System.Collections.Generic;
using Contents.Widgets.Geopla.Shape;
using UnityEngine;

namespace Contents.AppletControllers.C7
{
    /// <summary>
    /// Returned by IdentifyRotationCenterGenerator for Pack07.
    /// </summary>
    public class IdentifyRotationCenterPack07 : IdentifyRotationCenterStatementGenerator
    {
        /// <summary>
        /// Returns a newly built C7Pack, with fresh arrays, on every call.
        /// </summary>
        public override C7PackGenerator.C7Pack GeneratePack()
        {
            // Three of the four statements turn about (2, 3). The first figure is the rectangle
            // from (1, 2) to (4, 4), so its center lies inside the figure rather than on a corner.
            // The id string is the same one IdentifyRotationCenterPack08 passes. Argument order
            // matches the other packs: the 6, 6 pair, the id, then statements of vertices, center
            // and angle pairs, and null, null, PolygonTypes.none, null.
            return new C7PackGenerator.C7Pack(
                new Vector2(6, 6)
                , "S5088"
                , new[]
                {
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(1, 2), new Vector2(1, 4),
                            new Vector2(4, 4), new Vector2(4, 2),
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(2, 3), -90)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)

                    ,
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(2, 1), new Vector2(2, 3),
                            new Vector2(5, 1),
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(3, 2), 90)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)

                    ,
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(0, 2), new Vector2(3, 5),
                            new Vector2(2, 2)
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(2, 3), -90)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)

                    ,
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(1, 2), new Vector2(1, 3),
                            new Vector2(3, 4), new Vector2(3, 2),
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(2, 3), -90)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)
                }
            );
        }
    }
}
