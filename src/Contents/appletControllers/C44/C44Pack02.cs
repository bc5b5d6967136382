/*
 * Sets up the third pack with no tutorial and no final text. Its six statements give fixed vertex
 * pins, and each shape is moved by two pin counts in two directions, one after the other.
 */
using UnityEngine;

namespace Contents.AppletControllers.C44
{
    /// <summary>
    /// Third pack: simple given shapes moved in two directions, one after the other; each shape is
    /// placed so both moves keep it on the board.
    /// </summary>
    public class C44Pack02 : C44Pack
    {
        public override void InitializePack()
        {
            _hasTutorial = false;
            _hasFinalText = false;

            // Passing true selects the exact-shape constructor, which sets the polygon type from
            // the vertex count. Statement 0 has four pins, so it is a quadrilateral moved 2 right
            // and then 1 down. Statement 1 has three pins, so it is a triangle moved 1 left and
            // then 2 up. Its panels show the counts in that same order.
            _statements = new Statement[] {
                new Statement("C347", "C366", new int[] {2, 1}, new Direction[] {Direction.Right, Direction.Down}, true, new Vector2Int(0, 0), new Vector2Int(0, 1), new Vector2Int(1, 1), new Vector2Int(1, 0)),  //0
                new Statement("C347", "C366", new int[] {1, 2}, new Direction[] {Direction.Left, Direction.Up}, true, new Vector2Int(4, 4), new Vector2Int(4, 5), new Vector2Int(5, 4)),                         //1
                new Statement("C347", "C366", new int[] {2, 2}, new Direction[] {Direction.Up, Direction.Right}, true, new Vector2Int(3, 0), new Vector2Int(3, 2), new Vector2Int(5, 2), new Vector2Int(5, 0)),  //2
                new Statement("C347", "C366", new int[] {3, 1}, new Direction[] {Direction.Down, Direction.Left}, true, new Vector2Int(0, 2), new Vector2Int(2, 3), new Vector2Int(2, 1)),                       //3
                new Statement("C347", "C366", new int[] {1, 3}, new Direction[] {Direction.Right, Direction.Up}, true, new Vector2Int(3, 1), new Vector2Int(3, 3), new Vector2Int(5, 3), new Vector2Int(5, 1)),  //4
                new Statement("C347", "C366", new int[] {2, 2}, new Direction[] {Direction.Left, Direction.Down}, true, new Vector2Int(0, 3), new Vector2Int(0, 5), new Vector2Int(1, 5), new Vector2Int(1, 3)), //5
            };
        }
    }
}
