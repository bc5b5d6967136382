/*
 * Fills a `C44Pack` with fixed data when `InitializePack` runs. It turns off both the tutorial and
 * final-text flags and stores eight `Statement` entries, numbered 0–7 in their trailing comments.
 * Each entry passes two text ids, a two-element int array, two `Direction` values, `true`, and a
 * list of five to eight grid points.
 */
using UnityEngine;

namespace Contents.AppletControllers.C44
{

    public class C44Pack03 : C44Pack
    {
        public override void InitializePack()
        {
            // Both flags are set here regardless of any values the base class held before.
            _hasTutorial = false;
            _hasFinalText = false;

            // A new array replaces any previous statements each time this runs, and entry order
            // gives the indices marked 0–7.
            _statements = new Statement[] {
                new Statement( "C347","C366", new int[] {2,2},new Direction[]{Direction.Down, Direction.Left},true ,new Vector2Int(1,3),new Vector2Int(2,4),new Vector2Int(3,4),new Vector2Int(3,2),new Vector2Int(2,3)),    //0
                new Statement( "C347","C366", new int[] {2,2},new Direction[]{Direction.Up,Direction.Right},true ,new Vector2Int(3,0),new Vector2Int(3,1),new Vector2Int(2,1),new Vector2Int(3,2),new Vector2Int(4,2),new Vector2Int(4,1)),  //1
                new Statement( "C353","C367", new int[] {3,1},new Direction[]{Direction.Right,Direction.Down},true,new Vector2Int(1,0),new Vector2Int(1,1),new Vector2Int(2,1),new Vector2Int(2,2),new Vector2Int(3,2),new Vector2Int(3,1),new Vector2Int(2,0) ),  //2
                new Statement( "C347","C366", new int[] {2,3},new Direction[]{Direction.Right,Direction.Down},true ,new Vector2Int(0,1),new Vector2Int(0,2),new Vector2Int(1,2),new Vector2Int(1,3),new Vector2Int(2,2),new Vector2Int(2,1),new Vector2Int(1,0),new Vector2Int(1,1)),  //3
                new Statement( "C347","C366", new int[] {2,3},new Direction[]{Direction.Right,Direction.Down},true ,new Vector2Int(0,1),new Vector2Int(0,2),new Vector2Int(1,3),new Vector2Int(2,2),new Vector2Int(2,1),new Vector2Int(1,0)),                //4
                new Statement( "C347","C366", new int[] {2,3},new Direction[]{Direction.Left,Direction.Up},true,new Vector2Int(3,3),new Vector2Int(3,4),new Vector2Int(5,4),new Vector2Int(5,3),new Vector2Int(4,2) ),                                 //5
                new Statement( "C354","C365", new int[] {1,2},new Direction[]{Direction.Right,Direction.Up},true ,new Vector2Int(3,1),new Vector2Int(3,2),new Vector2Int(4,3),new Vector2Int(5,3),new Vector2Int(5,2),new Vector2Int(4,1) ),                //6
                new Statement( "C353","C367", new int[] {3,1},new Direction[]{Direction.Left,Direction.Down},true,new Vector2Int(1,3),new Vector2Int(2,4),new Vector2Int(2,5),new Vector2Int(4,5),new Vector2Int(3,3) ),                                  //7

            };
        }
    }
}
