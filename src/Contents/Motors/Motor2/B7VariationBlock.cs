/*
 * Shows one prepared statement object for variations 417, 420, 424 and 428 and reports its stored
 * integer as the result. GenerateVariation picks a random entry that is not among the last three
 * picks, activates its object and returns its Result. ResetStatement must follow each generated
 * statement: it records the pick in the history queue and hides the object again. The lookup table
 * is built only when the controller reports the first statement, so the first call must come then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Contents.Motors.Motor2
{
    public class B7VariationBlock : M2VariationBlock
    {
        /// <summary>
        /// Index of the current pick; ResetStatement reads it after GenerateVariation.
        /// </summary>
        private int _randomValue;
        /// <summary>
        /// Variation id of the current pick, kept so ResetStatement can find the object to hide.
        /// </summary>
        private string _variationIdReset;
        private Dictionary<string,B7StatementContent[]> _variationsContent;
        /// <summary>
        /// Up to three recent picks; it holds bare indices and is shared across all variation ids.
        /// </summary>
        private Queue<int> _previousRandom = new Queue<int>();

        protected override Motor2Controller.Statement GenerateVariation(string variationId)
        {
            Motor2Controller.Statement statement = new Motor2Controller.Statement();
            _variationIdReset = variationId;
            Dependencies.MotorController.SetStatementText("S3671");
                
            // The table is built only here, so a later call without a first statement beforehand
            // finds it null.
            if (Dependencies.MotorController.IsFirstStatement)
            {
                 _variationsContent = new Dictionary<string, B7StatementContent[]>
                    {
                        {"417", Dependencies.Resources.Variation417Statements},
                        {"420", Dependencies.Resources.Variation420Statements},
                        {"424", Dependencies.Resources.Variation424Statements},
                        {"428", Dependencies.Resources.Variation428Statements},
                    };
            }
            
            // Redraws until the index is not in the history, so up to three recent picks are
            // excluded.
            do
            {
                _randomValue =
                    UnityEngine.Random.Range(0, _variationsContent[variationId].Length);
            } while (_previousRandom.Contains(_randomValue));
            
            _variationsContent[variationId][_randomValue].StatementGO.SetActive(true);
            statement.SetResults(new SingleIntResult(_variationsContent[variationId][_randomValue].Result));
            
            return statement;
        }

        public override void ResetStatement()
        {
            HandleRandomQueue();
            // On the first statement nothing is hidden.
            if (!Dependencies.MotorController.IsFirstStatement)
            {
                _variationsContent[_variationIdReset][_randomValue].StatementGO.SetActive(false);
            }
        }
        private void HandleRandomQueue()
        {
            // Keeps at most three entries: with [1,4,2] and a new pick 0, the oldest is dropped,
            // giving [4,2,0].
            if (_previousRandom.Count >= 3)
            {
                _previousRandom.Dequeue();
                _previousRandom.Enqueue(_randomValue);
            }
            else
            {
                _previousRandom.Enqueue(_randomValue);
            }
        }
        [Serializable]
        public struct B7StatementContent
        {
            [SerializeField]
            private GameObject _statementGO;
            [SerializeField]
            private int _result;

            public GameObject StatementGO => _statementGO;
            public int Result => _result;
        }
    }
}
