/*
 * Builds a statement asking the player for the distance between two given dots, answered with a
 * single number. It copies the given dots into the statement and names both dots in the text by
 * letter ID. The truncated Euclidean distance is stored as the only result.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public class C42DistanceStatement : CoordGridBaseStatement
    {
        private StatementText _statementText = new StatementText();
        private const string DISTANCE_STATEMENT_ID = "C307";

        public C42DistanceStatement() : base()
        {
            _inputType = Motor2Controller.InputType.INPUT_FIELD;
        }

        public void Initialize(GridDot referenceDot, GridDot currentDot, List<GridDot> instantiatedDots)
        {
            // The cast truncates: (1,1) to (4,5) gives 5, but (2,2) to (3,3), about 1.41, gives 1.
            int distanceBetween = (int)Mathf.Abs(Vector2.Distance(referenceDot.DotPosition, currentDot.DotPosition));

            _statementDots = new List<GridDot>();
            _statementResults = new List<Result>();

            _statementDots.AddRange(instantiatedDots);

            _statementText.TextID = DISTANCE_STATEMENT_ID;
            _statementText.Parameters = new string[] { _dotCharactersIds[referenceDot.DotText.text], _dotCharactersIds[currentDot.DotText.text] };

            _statementInfo = new C42StatementInfo(new GridDot[] { referenceDot, currentDot }, currentDot, _statementText);
            _statementResults.Add(new SingleIntResult(distanceBetween));
        }
    }
}
