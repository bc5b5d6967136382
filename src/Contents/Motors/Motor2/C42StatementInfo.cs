/*
 * Holds what a coordinate-grid statement shows: the reference dots, the dot in question, its text,
 * and the mean distance from that dot to the references.
 */
using Contents.Motors.Commons;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public class C42StatementInfo : CGStatementInfo
    {
        public float Distance { get; private set; }

        public C42StatementInfo(GridDot[] referencePoints, GridDot currentDot, StatementText statementText): base()
        {
            ReferencePoints = referencePoints;
            CurrentPoint = currentDot;
            StatementTextInfo = statementText;
            Distance = 0;

            // With no current dot, Distance stays 0. Otherwise it is the average over all
            // references; references 3 and 5 cells away give 4.
            if (currentDot != null)
            {
                foreach (GridDot dot in referencePoints)
                {
                    Distance += Vector2.Distance(dot.DotPosition, currentDot.DotPosition);
                }

                Distance /= referencePoints.Length;
            }
        }

        public C42StatementInfo(GridDot currentDot, StatementText statementText): base()
        {
            CurrentPoint = currentDot;
            ReferencePoints = new GridDot[] { currentDot };
            Distance = 0;
            StatementTextInfo = statementText;
        }
    }
}
