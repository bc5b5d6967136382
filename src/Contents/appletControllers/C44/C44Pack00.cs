/*
 * Fills the first pack's flags and its six statements. Each statement asks for a random square or
 * rectangle in a 2x2 or 3x3 subgrid, moved by one pin count in one direction, and all six share
 * the same start and end statement ids.
 */
using Contents.Widgets.Geopla.Shape;
using UnityEngine;

namespace Contents.AppletControllers.C44
{
    /// <summary>
    /// First pack: a random square or rectangle moved a number of pins in a single direction; the
    /// first statement plays the tutorial.
    /// </summary>
    public class C44Pack00 : C44Pack
    {
        public override void InitializePack()
        {
            _hasTutorial = true;
            _hasFinalText = false;

            // Every entry uses the random-shape constructor, so VertexPositions is empty and
            // IsExactPolygon is false. Until InitializePack runs, Statements is null.
            _statements = new Statement[] {
                new Statement("C348", "C363", new int[] {2}, new Direction[] {Direction.Right}, GPShape.PolygonTypes.square, new Vector2Int(2, 2)),     //0
                new Statement("C348", "C363", new int[] {2}, new Direction[] {Direction.Down}, GPShape.PolygonTypes.square, new Vector2Int(2, 2)),      //1
                new Statement("C348", "C363", new int[] {3}, new Direction[] {Direction.Left}, GPShape.PolygonTypes.square, new Vector2Int(3, 3)),      //2
                new Statement("C348", "C363", new int[] {3}, new Direction[] {Direction.Up}, GPShape.PolygonTypes.rectangle, new Vector2Int(3, 3)),     //3
                new Statement("C348", "C363", new int[] {1}, new Direction[] {Direction.Right}, GPShape.PolygonTypes.rectangle, new Vector2Int(3, 3)),  //4
                new Statement("C348", "C363", new int[] {2}, new Direction[] {Direction.Down}, GPShape.PolygonTypes.rectangle, new Vector2Int(3, 3)),   //5
            };
        }
    }
}
