/*
 * Holds the fixed content of one rotation-center pack. It has five statements, each figure turned
 * by 180 about one of its own vertices, and every grid coordinate lies between 0 and 5.
 */
using System.Collections.Generic;
using Contents.Widgets.Geopla.Shape;
using UnityEngine;

namespace Contents.AppletControllers.C7
{
    /// <summary>
    /// IdentifyRotationCenterGenerator builds one instance in its constructor and calls it from
    /// Generate when the pack type is Pack05.
    /// </summary>
    public class IdentifyRotationCenterPack05 : IdentifyRotationCenterStatementGenerator
    {
        /// <summary>
        /// Returns a newly built C7Pack, with fresh arrays, on every call.
        /// </summary>
        public override C7PackGenerator.C7Pack GeneratePack()
        {
            // C7Pack takes the 6, 6 pair, the id string and the statements. Each C7Statement takes
            // the figure's vertices in grid coordinates, an array of center and angle pairs, then
            // null, null, PolygonTypes.none and null. The generator reads only the first pair, so
            // the first statement expects a pin on (3, 2), which with a PointBounds.x of 6 is grid
            // index 3 * 6 + 2 = 20.
            return new C7PackGenerator.C7Pack(
                new Vector2(6, 6)
                , "S5086"
                , new[]
                {
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(3, 0), new Vector2(3, 2), new Vector2(5, 2), new Vector2(5, 0)
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(3, 2), 180)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)

                    ,
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(1, 0), new Vector2(1, 2),
                            new Vector2(2, 2), new Vector2(2, 0)
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(2, 2), 180)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)

                    ,
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(0, 2), new Vector2(2, 2),
                            new Vector2(1, 0)
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(2, 2), 180)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)

                    ,
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(2, 3), new Vector2(3, 5),
                            new Vector2(3, 3)
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(3, 3), 180)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)

                    ,
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(0, 2), new Vector2(2, 2),
                            new Vector2(2, 0)
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(2, 2), 180)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)
                }
            );
        }
    }
}
