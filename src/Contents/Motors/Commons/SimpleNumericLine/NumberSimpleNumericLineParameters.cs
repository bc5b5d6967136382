/*
 * Describes one number to place on a numeric line: its value, whether it sits above or below, and
 * its position as a fraction of the line's length.
 */
using System.Collections.Generic;

namespace Contents.Motors.Commons.SimpleNumericLine
{
	public class NumberSimpleNumericLineParameters
	{
		public float Position { get; }
		public float Value { get; }
		public PositionVertical PositionVertical { get; }

		public NumberSimpleNumericLineParameters(int value, PositionVertical positionVertical,
			PositionOnNumericLine positionOnNumericLine, float positionValue = 0f)
		{
			Value = value;
			PositionVertical = positionVertical;
			// Left, Middle and Right map to 0, 0.5 and 1; positionValue is used only for Custom.
			Dictionary<PositionOnNumericLine, float> positionOnNumericLineDic = new Dictionary<PositionOnNumericLine, float>();
			positionOnNumericLineDic.Add(PositionOnNumericLine.Left, 0);
			positionOnNumericLineDic.Add(PositionOnNumericLine.Right, 1);
			positionOnNumericLineDic.Add(PositionOnNumericLine.Middle, .5f);
			positionOnNumericLineDic.Add(PositionOnNumericLine.Custom, positionValue);

			Position = positionOnNumericLineDic[positionOnNumericLine];
		}
	}
}
