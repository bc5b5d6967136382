/*
 * Produces random divisions with a divisor from 3 to 9 and a dividend chosen according to the
 * divisor's band. Two consecutive divisions always differ in Coefficient.
 */
using UnityEngine;

namespace Contents.AppletControllers.DistributionDivision
{
    [System.Serializable]
    public class A70Pack
    {
        private readonly Vector2Int _divisorRange = new Vector2Int(3,10);
        private readonly Vector2Int _dividendRange = new Vector2Int(30, 120);
        private DDOperation _currentDivision;
        
        public DDOperation GenerateRandomDivision()
        {
            DDOperation nextDivision;
            
            if (_currentDivision == null)
            {
                nextDivision = CreateDivision();
            }
            else
            {
                // Redrawn until the Coefficient differs from the previous division's, so the same
                // value never appears twice in a row.
                do
                {
                    nextDivision = CreateDivision();
                } 
                while (nextDivision.Coefficient == _currentDivision.Coefficient);
            }

            _currentDivision = nextDivision;
            return _currentDivision;
        }

        private DDOperation CreateDivision()
        {
            // Unity's integer Random.Range excludes its maximum, so the divisor is between 3 and
            // 9.
            var randomDivisor = Random.Range(_divisorRange.x, _divisorRange.y);
            int randomDividend;

            if (randomDivisor <= 5)
            {
                do
                {
                    // Example with divisor 4: the dividend is drawn from 41 to 120, and 81 is
                    // rejected because 81 / 4 = 20 ends in zero.
                    randomDividend = Random.Range(10 * randomDivisor + 1, _dividendRange.y + 1);
                }
                while(randomDividend / randomDivisor % 10 == 0);
            }
            else if (randomDivisor <= 9)
            {
                // For divisors 6 to 9, the dividend runs from 10 times the divisor plus one up to
                // 119, with no zero check.
                randomDividend = Random.Range(10 * randomDivisor + 1, _dividendRange.y);
            }
            else if (randomDivisor == 10)
            {
                randomDividend = 10 * (Random.Range(3, 11)) + Random.Range(1, 10);
            }
            else
            {
                do
                {
                    randomDividend = Random.Range(_dividendRange.x, _dividendRange.y + 1);
                }
                while(randomDividend / randomDivisor % 10 == 0);
            }

            return new DDOperation(randomDividend, randomDivisor);
        }
    }
}
