/*
 * Abstract contract for rotation-exercise variants: build a C7 pack, and load one statement onto
 * the geoboard from resolved figure point positions.
 */
using Contents.Widgets.Geopla;
using UnityEngine;

namespace Contents.AppletControllers.C7
{
    public abstract class IdentifyRotationsStatementGenerator
    {
        public abstract C7PackGenerator.C7Pack GeneratePack();

        public abstract void LoadStatement(C7PackGenerator packGenerator, GPGeoplaController geoplaController,
            C7PackGenerator.C7Statement currentStatement, Vector2[] figurePoints);
    }
}
