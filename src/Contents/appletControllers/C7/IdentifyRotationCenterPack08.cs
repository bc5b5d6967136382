/*
 * Holds a three-statement rotation-center pack in which every center lies outside the figure, with
 * angles of 90, 90 and -90.
 */
using System.Collections.Generic;
using Contents.Widgets.Geopla.Shape;
using UnityEngine;

namespace Contents.AppletControllers.C7
{
    /// <summary>
    /// Returned by IdentifyRotationCenterGenerator for Pack08.
    /// </summary>
    public class IdentifyRotationCenterPack08 : IdentifyRotationCenterStatementGenerator
    {
        public override C7PackGenerator.C7Pack GeneratePack()
        {
            // The first figure spans x from 1 to 2 and y from 0 to 2, while its center (2, 3) has
            // a y of 3, beyond that range. The id string matches the one
            // IdentifyRotationCenterPack07 passes, and the argument order is the same as in the
            // other packs.
            return new C7PackGenerator.C7Pack(
                new Vector2(6, 6)
                , "S5088"
                , new[]
                {
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(1, 0), new Vector2(1, 2),
                            new Vector2(2, 2), new Vector2(2, 0),
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(2, 3), 90)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)

                    ,
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(0, 1), new Vector2(2, 3),
                            new Vector2(3, 3), new Vector2(1, 1),
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(2, 4), 90)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)

                    ,
                    new C7PackGenerator.C7Statement(
                        new[]
                        {
                            new Vector2(3, 0), new Vector2(3, 2),
                            new Vector2(4, 2),
                        },
                        new[]
                        {
                            new KeyValuePair<Vector2, float>(new Vector2(3, 3), -90)
                        }
                        , null
                        , null, GPShape.PolygonTypes.none, null)
                }
            );
        }
    }
}
