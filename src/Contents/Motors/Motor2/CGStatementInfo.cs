/*
 * Plain holder for what a statement displays: reference dots, the current dot, a default result
 * and the text to show.
 */
using Contents.Motors.Commons;

namespace Contents.Motors.Motor2
{
    public class CGStatementInfo
    {
        public GridDot[] ReferencePoints { get; protected set; }
        public GridDot CurrentPoint { get; protected set; }
        public Result DefaultResult { get; set; }
        public StatementText StatementTextInfo { get; protected set; } = new StatementText();
    }
}
