using Definitions;
using System;
using Utils;

namespace Contents.Widgets.NumericLine
{
    /// <summary>
    /// Accepts a node value as correct if it equals the full result or any leading-digit prefix of
    /// it.
    /// </summary>
    public class NodeProgressChecker
    {
        /// <summary>
        /// Checks if the last node's input is correctly describing already done progress for an Abacus topic generator
        /// </summary>
        /// <param name="desiredResult"> Desired result that should be achieved at the end </param>
        /// <param name="nodeInput"> Users/Student's input written in a number node </param>
        /// <param name="checkTotalResult"> if true, checks only with total result (ex. 4320), 
        /// if false, checks each progress part (ex. 432), (32), (2) </param>
        /// <returns> true if progres described in the last active node is correct</returns>
        public bool IsProgressCorrect(
            UtilFunctions.NumberDecomposition desiredResult, 
            int nodeInput,
            bool checkTotalResult = false)
        {
            // The full result counts only when checkTotalResult is set; otherwise only prefixes
            // match, so 4320 itself is rejected.
            if (checkTotalResult && desiredResult._number == nodeInput)
                return true;

            var isProgressCorrect = false;

            // Results below 10 match no branch, so they are never correct through prefixes.
            if (NumberInRange(desiredResult._number, 10, 100))
            {
                if (nodeInput == desiredResult._tens)
                    isProgressCorrect = true;
            }
            else if (NumberInRange(desiredResult._number, 100, 1000))
            {
                if (nodeInput == desiredResult._hundreds ||
                    nodeInput == desiredResult._hundreds * 10 + desiredResult._tens)
                    isProgressCorrect = true;
            }
            else if (NumberInRange(desiredResult._number, 1000, 10000))
            {
                if (nodeInput == desiredResult._thousands ||
                    nodeInput == desiredResult._thousands * 10 + desiredResult._hundreds ||
                    nodeInput == desiredResult._thousands * 100 + desiredResult._hundreds * 10 + desiredResult._tens)
                    isProgressCorrect = true;
            }
            else if (desiredResult._number >= 10000)
            {
                // For 5 or more digits the thousands field holds all upper digits, e.g. 43210
                // gives 43, and 4 is its leading prefix.
                if (nodeInput == desiredResult._thousands / 10 ||
                    nodeInput == desiredResult._thousands ||
                    nodeInput == desiredResult._thousands * 10 + desiredResult._hundreds ||
                    nodeInput == desiredResult._thousands * 100 + desiredResult._hundreds * 10 + desiredResult._tens)
                    isProgressCorrect = true;
            }

            return isProgressCorrect;
        }

        public bool IsProgressCorrect(float desiredResult, float nodeInput, string nodeRealText)
        {
            // A desired result with a fractional part also accepts the full integer part, since
            // the decimals are checked separately below.
            bool shouldDecimalsBeChecked = !(Math.Abs(desiredResult % 1) <= 1.4e-43f);
            bool progressCorrect = IsProgressCorrect(UtilFunctions.DecomposeNumber((int)desiredResult), (int)nodeInput, shouldDecimalsBeChecked);

            // Decimals are checked only when the integer part is correct and the typed decimals
            // are not all zeros.
            if (!ShouldDecimalsBeChecked(nodeRealText) || !progressCorrect)
                return progressCorrect;

            //Check if decimals has also been already correctly written down
            string realText = nodeRealText;
            int decimal_input = 0;
            if (realText.Contains(Languages.DECIMAL_SEPARATOR))
            {
                // Typed text uses the game's separator; a failed parse leaves 0.
                int.TryParse(realText.Split(Languages.DECIMAL_SEPARATOR_CHAR)[1], out decimal_input);
            }
            // float ToString uses the current culture, which is why the culture separator is used
            // to split it.
            string numberAsString = desiredResult.ToString();
            int decimal_desiredResult = 0;

            //Check if number has decimals
            if (numberAsString.Contains(Languages.CULTURE_DECIMAL_SEPARATOR))
            {
                int.TryParse(numberAsString.Split(Languages.CULTURE_DECIMAL_SEPARATOR_CHAR)[1], out decimal_desiredResult);
            }

            // Decimal digits are compared as an integer, so typed leading zeros are lost, e.g.
            // ".05" reads as 5.
            return IsProgressCorrect(UtilFunctions.DecomposeNumber(decimal_desiredResult), decimal_input);
        }

        private bool ShouldDecimalsBeChecked(string text)
        {
            //Check if there are decimals
            bool checkDecimals = text.Contains(Languages.DECIMAL_SEPARATOR);
            if (checkDecimals)
            {
                string textDecimals = text.Split(Languages.DECIMAL_SEPARATOR_CHAR)[1];
                // A trailing separator with no digits means there is nothing to check.
                checkDecimals = textDecimals.Length > 0;

                // Determine if decimal are all zeros so it's not necessary to check them
                int zeroCount = 0;
                for (int i = 0; i < textDecimals.Length; i++)
                {
                    if (textDecimals[i] == '0')
                        zeroCount++;
                }

                // All zeros, e.g. "3.00", are treated as having no decimals.
                if (zeroCount == textDecimals.Length)
                {
                    checkDecimals = false;
                }
            }

            return checkDecimals;
        }

        /// <summary>
        /// Lower bound is inclusive and upper is exclusive.
        /// </summary>
        private bool NumberInRange(int number, int min, int max) => number >= min && number < max;
    }
}
