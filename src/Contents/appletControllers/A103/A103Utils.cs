/*
 * Parses a sum like "48 = 40 + 8" into its integer terms, here 40 and 8, and uses only the text
 * after the first '='.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.AppletControllers.A103
{
    public class A103Utils : MonoBehaviour
    {
        public static List<int> GetValuesFromString(string decomposition)
        {
            List<int> values = new List<int>();
            string[] info = decomposition.Split('=');
            info[1] = info[1].Replace(" ", string.Empty);
            // Spaces are removed first so "+0" also matches " + 0"; empty pieces left by the split
            // are skipped.
            info[1] = info[1].Replace("+0", string.Empty);
            string[] values2Decompose = info[1].Split('+');
            foreach (var value in values2Decompose)
            {
                if (value != string.Empty)
                    values.Add(int.Parse(value));
            }

            return values;
        }
    }
}
