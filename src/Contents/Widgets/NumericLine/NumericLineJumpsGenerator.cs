using System.Collections.Generic;
using Utils;

namespace Contents.Widgets.NumericLine
{
    /// <summary>
    /// Splits the second operand into place-value hops, breaking a hop in two where it crosses the
    /// next ten, hundred or thousand.
    /// </summary>
    public class NumericLineJumpsGenerator
    {
        private UtilFunctions.NumberDecomposition _a;
        private UtilFunctions.NumberDecomposition _b;
        private NumericLineController.Operator _jumpsDirection;
        
        private List<int> _jumpSolutions;
        /// <summary>
        /// Returns a copy, so callers cannot change the stored list.
        /// </summary>
        public List<int> JumpSolutions => new List<int>(_jumpSolutions);
        
        private List<int> _jumps;
        public List<int> Jumps => new List<int>(_jumps);

        
        /// <summary>
        /// Calculates correct jumps needed to get to result number
        /// </summary>
        /// <param name="A"> First operand </param>
        /// <param name="B"> Second operand </param>
        /// <param name="direction"> Jumps direction based on operator </param>
        public void DetermineJumps(int A, int B, NumericLineController.Operator direction)
        {
            _jumps = new List<int>();
            _jumpSolutions = new List<int>();

            _a = UtilFunctions.DecomposeNumber(A);
            _b = UtilFunctions.DecomposeNumber(B);

            _jumpsDirection = direction;
            if (direction == NumericLineController.Operator.SUM)
            {
                DetermineSumJumps();
            }
            else // Subtraction
            {
                DetermineSubtractionJumps();
            }
            
            // Must run after the jumps are filled, since it reads them in order.
            GenerateJumpSolutions(); // Calculating all the solutions
        }
        
        /// <summary>
        /// Generates the answers students should write down in nodes as progress
        /// </summary>
        private void GenerateJumpSolutions()
        {
            // Solution i is the first number plus or minus the sum of jumps 0..i, e.g. 47 + 35
            // gives jumps 30, 3, 2 and solutions 77, 80, 82.
            for (int i = 0; i < _jumps.Count; i++)
            {
                int jump = _jumps[0];

                for (int j = 0; j < i; j++)
                {
                    jump += _jumps[j + 1];
                }
                
                _jumpSolutions.Add(_a._number + (_jumpsDirection == NumericLineController.Operator.SUM ? jump : -jump));
            }
        }

        /// <summary>
        /// Calculates jumps for a SUM
        /// </summary>
        private void DetermineSumJumps()
        {
            // Thousands are always one hop, as no carry above thousands is handled here.
            if (_b._thousands != 0)
                _jumps.Add(_b._thousands * 1000);

            // Crossing the next thousand: 700 + 500 becomes 300 to reach 1000, then 200.
            if (10 - _a._hundreds < _b._hundreds)
            {
                _jumps.Add(100 * (10 - _a._hundreds));
                _jumps.Add(100 * (_b._hundreds + _a._hundreds - 10));

            }
            else if (_b._hundreds != 0) _jumps.Add(100 * _b._hundreds);


            if (10 - _a._tens < _b._tens)
            {
                _jumps.Add(10 * (10 - _a._tens));
                _jumps.Add(10 * (_a._tens + _b._tens - 10));

            }
            else if(_b._tens != 0) _jumps.Add(10 * _b._tens);

            // Units crossing ten: 8 + 5 becomes 2 to reach the ten, then 3.
            if (10 - _a._units < _b._units)
            {
                _jumps.Add(10 - _a._units);
                _jumps.Add(_b._units + _a._units - 10);
            }
            else
            {
                // Case when there are no UNITS at _b (second operand)
                if (_b._units != 0) _jumps.Add(_b._units);
            }
        }

        /// <summary>
        /// Calculates jumps for a SUBTRACTION
        /// </summary>
        private void DetermineSubtractionJumps()
        {
            if (_b._thousands != 0)
                _jumps.Add(_b._thousands * 1000);

            // Borrowing: 320 - 500 hops 300 down to the thousand, then 200 more.
            if (_a._hundreds < _b._hundreds)
            {
                if (_a._hundreds != 0)
                    _jumps.Add(100 * _a._hundreds);

                _jumps.Add(100 * (_b._hundreds - _a._hundreds));
            }
            else if (_b._hundreds != 0) _jumps.Add(100 * _b._hundreds);


            if (_a._tens < _b._tens)
            {
                if (_a._tens != 0)
                    _jumps.Add(10 * _a._tens);

                _jumps.Add(10 * (_b._tens - _a._tens));

            }
            else if (_b._tens != 0) _jumps.Add(10 * _b._tens);

            if (_a._units < _b._units)
            {
                // Skipped when the digit is zero so no zero-length hop is added.
                if (_a._units != 0)
                    _jumps.Add(_a._units);

                _jumps.Add(_b._units - _a._units);
            }
            else
            {
                // Case when there are no UNITS at _b (second operand)
                if (_b._units != 0) _jumps.Add(_b._units);
            }

        }
       
        
    }
}
