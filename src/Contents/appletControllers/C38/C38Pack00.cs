/*
 * Sets up a 4 by 4 grid and six fixed statements, each pairing a list of grid pins with a polygon
 * type, by assigning the _gridSize and _pack fields, which are not declared here.
 */
using UnityEngine;

using Contents.Widgets.Geopla.Shape;

namespace Contents.AppletControllers.C38 {
	public class C38Pack00 : C38Pack {

		public override void InitializePack() {

			// Every pin coordinate below lies between 0 and 3, inside this 4 by 4 grid.
			_gridSize = new Vector2(4f, 4f);
			// In each statement the pins flagged true are the corners of a shape of the paired
			// type. For example, (2,2),(2,3),(3,3),(3,2) make a 1 by 1 square, and
			// (0,0),(2,0),(2,3) make a right triangle with legs 2 and 3. The unflagged pins are
			// not corners of that shape.
			_pack = new Pack(new Statement[] {
				new Statement(new ZukeiPin[] {
					new ZukeiPin(0, 0),
					new ZukeiPin(1, 1),
					new ZukeiPin(2, 2, true),
					new ZukeiPin(2, 3, true),
					new ZukeiPin(3, 1),
					new ZukeiPin(3, 3, true),
					new ZukeiPin(3, 2, true)
				},
					GPShape.PolygonTypes.square
				),
				new Statement(new ZukeiPin[] {
					new ZukeiPin(0, 0, true),
					new ZukeiPin(0, 2, true),
					new ZukeiPin(1, 3),
					new ZukeiPin(3, 1),
					new ZukeiPin(3, 2, true),
					new ZukeiPin(3, 0, true),
					new ZukeiPin(3, 3)
				},
					GPShape.PolygonTypes.rectangle
				),
				new Statement(new ZukeiPin[] {
					new ZukeiPin(0, 0, true),
					new ZukeiPin(2, 0, true),
					new ZukeiPin(2, 3, true),
					new ZukeiPin(3, 1),
					new ZukeiPin(3, 2)
				},
					GPShape.PolygonTypes.triangleRectangle
				),
				new Statement(new ZukeiPin[] {
					new ZukeiPin(1, 0),
					new ZukeiPin(1, 3, true),
					new ZukeiPin(3, 0),
					new ZukeiPin(3, 1, true),
					new ZukeiPin(3, 3, true)
				},
					GPShape.PolygonTypes.triangleIsosceles
				),
				new Statement(new ZukeiPin[] {
					new ZukeiPin(0, 0, true),
					new ZukeiPin(0, 1),
					new ZukeiPin(0, 2, true),
					new ZukeiPin(2, 2, true),
					new ZukeiPin(2, 1),
					new ZukeiPin(2, 0, true),
					new ZukeiPin(3, 0)
				},
					GPShape.PolygonTypes.square
				),
				new Statement(new ZukeiPin[] {
					new ZukeiPin(0, 0),
					new ZukeiPin(1, 0, true),
					new ZukeiPin(1, 3, true),
					new ZukeiPin(2, 3, true),
					new ZukeiPin(2, 1),
					new ZukeiPin(2, 0, true),
					new ZukeiPin(3, 2)
				},
					GPShape.PolygonTypes.rectangle
				)
			});
		}
	}
}
