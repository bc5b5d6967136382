/*
 * Sets up the second pack with no tutorial and no final text, and with six statements. Each asks
 * for a random triangle, rectangle or square in a 3x3 subgrid, moved one to three pins in one
 * direction.
 */
using Contents.Widgets.Geopla.Shape;
using UnityEngine;

namespace Contents.AppletControllers.C44
{
    /// <summary>
    /// Second pack: random triangles and quadrilaterals moved a number of pins in a single
    /// direction.
    /// </summary>
    public class C44Pack01 : C44Pack
    {
        public override void InitializePack()
        {
            _hasTutorial = false;
            _hasFinalText = false;

            // NumberOfPins[i] pairs with Directions[i] by index. C44DirectionPanelController shows
            // one panel per direction, so these one-element arrays light only the first panel.
            _statements = new Statement[] {
                new Statement("C349", "C364", new int[] {2}, new Direction[] {Direction.Left}, GPShape.PolygonTypes.triangle, new Vector2Int(3, 3)),   //0
                new Statement("C349", "C364", new int[] {3}, new Direction[] {Direction.Up}, GPShape.PolygonTypes.triangle, new Vector2Int(3, 3)),     //1
                new Statement("C349", "C364", new int[] {2}, new Direction[] {Direction.Right}, GPShape.PolygonTypes.rectangle, new Vector2Int(3, 3)), //2
                new Statement("C349", "C364", new int[] {3}, new Direction[] {Direction.Down}, GPShape.PolygonTypes.triangle, new Vector2Int(3, 3)),   //3
                new Statement("C349", "C364", new int[] {1}, new Direction[] {Direction.Up}, GPShape.PolygonTypes.square, new Vector2Int(3, 3)),       //4
                new Statement("C349", "C364", new int[] {3}, new Direction[] {Direction.Left}, GPShape.PolygonTypes.rectangle, new Vector2Int(3, 3)),  //5
            };
        }
    }
}
