/*
 * Builds length-sorting statements for variations 259 to 262: four boxes, each holding a generated
 * length, sorted after every length is converted to metres. Each box first draws an index that is
 * passed to M5Utils.GenerateLongitudeNumber, and a per-index cap limits how often the same index
 * can come up. A coin flip picks the comparer, the matching comparison flag and the statement
 * text, and the box texts are copied in sorted order, so the box order is the expected answer. The
 * four cases differ only in how many indices they can draw and in the caps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor5
{
    public class D30VariationBlock : M5VariationBlock
    {
        /// <summary>
        /// variationId selects the case; an unknown id returns the statement with its boxes left
        /// unset.
        /// </summary>
        protected override Motor5Controller.Statement GenerateVariation(string variationId)
        {
            Motor5Controller.Statement _block = new Motor5Controller.Statement();

            // Collects the numbers that GenerateLongitudeNumber produces across the boxes within
            // one call.
            List<float> _floatNumbers = new List<float>();


            // Indices drawn so far in this call; CheckMaxNumbers counts them against the caps.
            List<int> _integersRepeated = new List<int>();

            int numberMaxim;


            switch (variationId)
            {
                case "259":
                    _block._boxes = new Motor5Controller.SortingBox[4];

                    DataType[] _dContainers = new DataType[_block._boxes.Length];
                    _floatNumbers = new List<float>();

                    Random.Range(1, 5);

                    // Cap per index: index 0 may be drawn 5 times, indices 1 and 2 three times,
                    // and indices 3 and 4 ten times. With four boxes only the caps of 3 can be
                    // hit; for example, after index 1 has been drawn three times, a fourth draw of
                    // 1 is rerolled.
                    int[] maxNumbers = { 5, 3, 3, 10, 10 };

                    for (int i = 0; i < _block._boxes.Length; i++)
                    {
                        _dContainers[i].isMass = false;
                        // Random.Range with int bounds excludes the top, so this gives 0 to 4, one
                        // value per entry of maxNumbers.
                        numberMaxim = Random.Range(0, 5);

                        // Rerolls while the drawn index has used up its cap.
                        while (CheckMaxNumbers(_integersRepeated, maxNumbers[numberMaxim], numberMaxim))
                        {
                            numberMaxim = Random.Range(0, 5);
                        }

                        _integersRepeated.Add(numberMaxim);

                        M5Utils.GenerateLongitudeNumber(numberMaxim, _dContainers, i, _floatNumbers, variationId);
                    }

	
			// Converts every value to metres so the comparers compare lengths in one unit.
			for (int i = 0; i < _dContainers.Length; i++)
            {
                _dContainers[i].value = Utils.ConversionController.ConvertLongitudeTo(_dContainers[i].value, _dContainers[i].LongitudeType, Utils.LongitudeUnits.m);
            }

            // A 50/50 choice; the flag passed to SetComparision and the statement text follow the
            // comparer used, so all three must change together.
            if (Random.Range(0, 2) == 1)
            {
                System.Array.Sort(_dContainers, new UnitReverseComparer());
                Dependencies.Resources.SetComparision(true);
                Dependencies.MotorController.SetStatementText("S3277");
            }
            else
            {
                System.Array.Sort(_dContainers, new UnitComparer());
                Dependencies.Resources.SetComparision(false);
                Dependencies.MotorController.SetStatementText("S3278");
            }

            // Boxes take their text in sorted order, so a box's position is its place in the
            // answer.
            for (int i = 0; i < _block._boxes.Length; i++)
            {
                _block._boxes[i]._text = _dContainers[i].text;
            }

            return _block;

                case "260":
                    _block._boxes = new Motor5Controller.SortingBox[4];

                    _dContainers = new DataType[_block._boxes.Length];
                    _floatNumbers = new List<float>();

                    Random.Range(1, 5);

                    // Adds index 5 with a cap of 10; the draw range grows to 0 to 5 to match.
                    int[] maxNumbers2 = { 5, 3, 3, 10, 10, 10 };

                    for (int i = 0; i < _block._boxes.Length; i++)
                    {
                        _dContainers[i].isMass = false;
                        numberMaxim = Random.Range(0, 6);

                        while (CheckMaxNumbers(_integersRepeated, maxNumbers2[numberMaxim], numberMaxim))
                        {
                            numberMaxim = Random.Range(0, 6);
                        }

                        _integersRepeated.Add(numberMaxim);

                        M5Utils.GenerateLongitudeNumber(numberMaxim, _dContainers, i, _floatNumbers, variationId);
                    }


                    for (int i = 0; i < _dContainers.Length; i++)
                    {
                        _dContainers[i].value = Utils.ConversionController.ConvertLongitudeTo(_dContainers[i].value, _dContainers[i].LongitudeType, Utils.LongitudeUnits.m);
                    }

                    if (Random.Range(0, 2) == 1)
                    {
                        System.Array.Sort(_dContainers, new UnitReverseComparer());
                        Dependencies.Resources.SetComparision(true);
                        Dependencies.MotorController.SetStatementText("S3277");
                    }
                    else
                    {
                        System.Array.Sort(_dContainers, new UnitComparer());
                        Dependencies.Resources.SetComparision(false);
                        Dependencies.MotorController.SetStatementText("S3278");
                    }

                    for (int i = 0; i < _block._boxes.Length; i++)
                    {
                        _block._boxes[i]._text = _dContainers[i].text;
                    }

                    return _block;

                case "261":
                    _block._boxes = new Motor5Controller.SortingBox[4];

                    _dContainers = new DataType[_block._boxes.Length];
                    _floatNumbers = new List<float>();

                    Random.Range(1, 5);


                    // Adds index 6, so the draw range is 0 to 6.
                    int[] maxNumbers3 = { 5, 3, 3, 10, 10, 10, 10 };

                    for (int i = 0; i < _block._boxes.Length; i++)
                    {
                        _dContainers[i].isMass = false;

                        numberMaxim = Random.Range(0, 7);

                        while (CheckMaxNumbers(_integersRepeated, maxNumbers3[numberMaxim], numberMaxim))
                        {
                            numberMaxim = Random.Range(0, 7);
                        }

                        _integersRepeated.Add(numberMaxim);

                        M5Utils.GenerateLongitudeNumber(numberMaxim, _dContainers, i, _floatNumbers, variationId);
                    }


                    for (int i = 0; i < _dContainers.Length; i++)
                    {
                        _dContainers[i].value = Utils.ConversionController.ConvertLongitudeTo(_dContainers[i].value, _dContainers[i].LongitudeType, Utils.LongitudeUnits.m);
                    }

                    if (Random.Range(0, 2) == 1)
                    {
                        System.Array.Sort(_dContainers, new UnitReverseComparer());
                        Dependencies.Resources.SetComparision(true);
                        Dependencies.MotorController.SetStatementText("S3277");
                    }
                    else
                    {
                        System.Array.Sort(_dContainers, new UnitComparer());
                        Dependencies.Resources.SetComparision(false);
                        Dependencies.MotorController.SetStatementText("S3278");
                    }

                    for (int i = 0; i < _block._boxes.Length; i++)
                    {
                        _block._boxes[i]._text = _dContainers[i].text;
                    }

                    return _block;

                case "262":
                    _block._boxes = new Motor5Controller.SortingBox[4];

                    _dContainers = new DataType[_block._boxes.Length];
                    _floatNumbers = new List<float>();

                    Random.Range(1, 5);

                    // Adds index 7, so the draw range is 0 to 7; apart from that, the steps match
                    // case 259.
                    int[] maxNumbers4 = { 5, 3, 3, 10, 10, 10, 10, 10 };

                    for (int i = 0; i < _block._boxes.Length; i++)
                    {
                        _dContainers[i].isMass = false;

                        numberMaxim = Random.Range(0, 8);

                        while (CheckMaxNumbers(_integersRepeated, maxNumbers4[numberMaxim], numberMaxim))
                        {
                            numberMaxim = Random.Range(0, 8);
                        }

                        _integersRepeated.Add(numberMaxim);

                        M5Utils.GenerateLongitudeNumber(numberMaxim, _dContainers, i, _floatNumbers, variationId);
                    }


                    for (int i = 0; i < _dContainers.Length; i++)
                    {
                        _dContainers[i].value = Utils.ConversionController.ConvertLongitudeTo(_dContainers[i].value, _dContainers[i].LongitudeType, Utils.LongitudeUnits.m);
                    }

                    if (Random.Range(0, 2) == 1)
                    {
                        System.Array.Sort(_dContainers, new UnitReverseComparer());
                        Dependencies.Resources.SetComparision(true);
                        Dependencies.MotorController.SetStatementText("S3277");
                    }
                    else
                    {
                        System.Array.Sort(_dContainers, new UnitComparer());
                        Dependencies.Resources.SetComparision(false);
                        Dependencies.MotorController.SetStatementText("S3278");
                    }

                    for (int i = 0; i < _block._boxes.Length; i++)
                    {
                        _block._boxes[i]._text = _dContainers[i].text;
                    }

                    return _block;

                default:
                    break;

            }

            return _block;
        }

        /// <summary>
        /// Returns true when numberToCheck occurs exactly numberMaxim times in numbers, meaning its
        /// cap is reached. Callers reroll at that point, so the count never goes past the cap. A
        /// cap of 0 reports the index as full from the start.
        /// </summary>
        private bool CheckMaxNumbers(List<int> numbers, int numberMaxim, int numberToCheck)
        {
            int count = 0;
            for (int i = 0; i < numbers.Count; i++)
            {
                if (numbers[i] == numberToCheck)
                {
                    count++;
                }
            }

            return count == numberMaxim;
        }
    }
}
