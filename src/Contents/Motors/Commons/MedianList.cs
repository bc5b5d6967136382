/*
 * Holds a comma-separated list of whole numbers as text, together with its median. A list can come
 * from a string, whose middle entry is taken as the result, or be built by RandomSequenceList
 * around a chosen median. ActivateHelp rewrites the stored text with colour markup to highlight
 * the median and the values after it.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Utils;

namespace Contents.Motors.Commons
{
    public class MedianList
    {
        private string _medianValuesList;

        private int _result;

        public MedianList() { }

        public MedianList(string medianValues)
        {
            _medianValuesList = medianValues;
            string[] result = _medianValuesList.Split(',');
            // Takes the entry at index Length / 2 as it stands, without sorting. "1, 3, 5" gives "
            // 3", which Int32.Parse reads as 3 because surrounding spaces are allowed. With four
            // entries, the third is taken.
            _result = Int32.Parse(result[result.Length / 2]);
        }

        public string MedianValuesList
        {
            get => _medianValuesList;
            set => _medianValuesList = value;
        }
        
        public int Result => _result;
        public int ListLength => _medianValuesList.Split(',').Length;

        public static MedianList RandomSequenceList(int medianValue, int minimumValue, int maximumValue, int sideValuesAmount)
        {
            List<int> medianValuesList = new List<int>();
            MedianList medianList = new MedianList();

            medianValuesList.Add(medianValue);

            // Each pass adds one value below the median and one above it. Unity's int Random.Range
            // leaves out its upper bound, so values fall in [min, median - 1] and [median + 1, max
            // - 1]. With n passes the list holds 2n + 1 values, and given minimumValue <
            // medianValue < maximumValue - 1 the median sorts to the middle.
            for (int i = 0; i < sideValuesAmount; i++)
            {
                medianValuesList.Add(UnityEngine.Random.Range(minimumValue, medianValue));
                medianValuesList.Add(UnityEngine.Random.Range(medianValue + 1, maximumValue));
            }

            medianValuesList.Sort();

            medianList._medianValuesList = "";

            // Joins the values with ", " and then appends the last one alone, so median 5 with
            // values 2 and 8 gives "2, 5, 8".
            for (int i = 0; i < medianValuesList.Count - 1; i++)
            {
                medianList._medianValuesList += medianValuesList[i] + ", ";
            }

            medianList._medianValuesList += medianValuesList[medianValuesList.Count - 1];
            medianList._result = medianValue;
            
            return medianList;
        }

        public void ActivateHelp(TextMeshProUGUI textField, Color frontColor, Color backColor)
        {
            string[] helpValues = _medianValuesList.Split(',');

            // The whole field takes frontColor. Entries before the middle keep that colour, the
            // middle entry turns black and every later entry takes backColor; "2, 5, 8" becomes 2,
            // then a black " 5,", then " 8" in backColor.
            textField.color = frontColor;
            
            // The stored text is replaced by the marked-up version that the field shows.
            _medianValuesList = "";
            
            for (int j = 0; j < helpValues.Length - 1; j++)
            {
                if (j == helpValues.Length / 2)
                {
                    _medianValuesList += UtilFunctions.ColorText(helpValues[j] + ",", Color.black);
                }
                else
                if (j > helpValues.Length / 2)
                {
                    _medianValuesList += UtilFunctions.ColorText(helpValues[j] + ",", backColor);
                }
                else
                {
                    _medianValuesList += helpValues[j] + ",";
                }
            }

            _medianValuesList += UtilFunctions.ColorText(helpValues[helpValues.Length - 1], backColor);

            textField.text = _medianValuesList;
        }
    }
}
