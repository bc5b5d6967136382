using UnityEngine;

using Contents.Widgets.Geopla.Shape;

namespace Contents.AppletControllers.C38 {
	/// <summary>
	/// A pack of Zukei statements: each shows pins on a grid and names a polygon type; the pins
	/// flagged true are the corners of that polygon.
	/// </summary>
	public abstract class C38Pack {

		public struct ZukeiPin {
			public int X;
			public int Y;
			public bool IsSolution;

			public ZukeiPin(int x, int y, bool isSolution = false) {
				X = x;
				Y = y;
				IsSolution = isSolution;
			}
		}

		public class Statement {
			public ZukeiPin[] Pins { get; }
			public GPShape.PolygonTypes PolygonType { get; }

			public Statement(ZukeiPin[] pins, GPShape.PolygonTypes polygonType) {
				Pins = pins;
				PolygonType = polygonType;
			}
		}

		public class Pack {
			public Statement[] Statements { get; }

			public Pack(Statement[] statements) {
				Statements = statements;
			}
		}

		protected Vector2 _gridSize;
		protected Pack _pack;

		public abstract void InitializePack();
	}
}
