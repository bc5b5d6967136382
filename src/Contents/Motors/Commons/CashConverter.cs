using System;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Commons
{
    /// <summary>
    /// The coins and notes money is shown with: their values in euros and their pictures.
    /// </summary>
    public class CashConverter : MonoBehaviour
    {
        [Serializable]
        public struct Cash
        {
            public float Value;
            public Sprite Sprite;
        }

        [SerializeField] private Cash[] _cash;

        /// <summary>
        /// Values of the coins and notes from min to max, both included, smallest first.
        /// </summary>
        public List<float> GetAllValuesInRange(float min, float max)
        {
            List<float> values = new List<float>();
            foreach (Cash cash in _cash)
            {
                if (cash.Value >= min && cash.Value <= max)
                    values.Add(cash.Value);
            }

            values.Sort();
            return values;
        }

        public Sprite GetSprite(float value)
        {
            foreach (Cash cash in _cash)
            {
                if (Mathf.Approximately(cash.Value, value))
                    return cash.Sprite;
            }

            return null;
        }
    }
}
