/*
 * Makes random division problems for each pack and writes the dividend as sums of multiples of the
 * divisor, with the remainder added to one term. GenerateStatement fills a new Statement for a
 * pack number. The decomposition methods take any IDivision and return either the shared
 * four-entry dictionary or one string from a freshly built three-entry list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.AppletControllers.A103
{
    public class StatementGenerator
    {
        private Statement _statement;
        /// <summary>
        /// Shared across calls: GenerateA104Decompositions overwrites each entry and returns this
        /// same dictionary, so a result kept from an earlier call changes.
        /// </summary>
        private Dictionary<DecompositionSystem, string> _decompositions = new Dictionary<DecompositionSystem, string>() 
                                                        { { DecompositionSystem.First, string.Empty },
                                                        { DecompositionSystem.Second, string.Empty },
                                                          { DecompositionSystem.Third, string.Empty },
                                                          { DecompositionSystem.Fourth, string.Empty }
                                                        };

        public class Statement : IDivision
        {
            public int Dividend { get; set; }
            public int Divisor { get; set; }
            public int Quotient { get; set; }
            public int Reminder { get; set; }

            public ActivityMode ActivityMode { get; set; }
        }

        public Statement GenerateStatement(int currentPack)
        {
            _statement = new Statement();

            switch(currentPack)
            {
                case 0:
                    _statement.ActivityMode = ActivityMode.Given;
                    GenerateExactDivision();
                    break;
                case 1:
                    _statement.ActivityMode = ActivityMode.Given;
                    GenerateReminderDivision();
                    break;
                case 2:
                    _statement.ActivityMode = ActivityMode.MultipleChoice;
                    int dividend;
                    do
                    {
                        GenerateReminderDivision();
                        dividend = _statement.Dividend;
                    } while (dividend.ToString().Split('0').Length > 1);
                    break;
                case 3:
                    _statement.ActivityMode = ActivityMode.ToWrite;
                    GenerateReminderDivision();
                    break;
                default:
                    Debug.LogError("Given Pack" + currentPack + " has a not been defined. Please check if the pack exists. " +
                        "Otherwise, pack 0 will be played by default.");
                    goto case 0;
            }

            return _statement;
        }

        /// <summary>
        /// Integer Random.Range excludes its top value, so the divisor is 3 to 10 and the quotient
        /// 12 to 30; the product always leaves remainder 0.
        /// </summary>
        private void GenerateExactDivision()
        {
            _statement.Divisor = UnityEngine.Random.Range(3, 11);
            _statement.Quotient = UnityEngine.Random.Range(12, 31);
            _statement.Dividend = _statement.Divisor * _statement.Quotient;
            _statement.Reminder = _statement.Dividend % _statement.Divisor;
        }

        private void GenerateReminderDivision()
        {
            _statement.Divisor = UnityEngine.Random.Range(3, 11);
            _statement.Quotient = UnityEngine.Random.Range(12, 31);
            // The remainder is 1 to divisor − 1, so it is never zero: 7 × 12 + 3 = 87.
            _statement.Reminder = UnityEngine.Random.Range(1, _statement.Divisor);
            _statement.Dividend = _statement.Divisor * _statement.Quotient + _statement.Reminder;
        }

        private string GetDecompositionString(List<int> nums, IDivision division)
        {
            var strs = string.Empty;

            for (int i = 0; i < nums.Count; i++)
            {
                if (i > 0) strs += " + ";

                strs += nums[i];
            }

            strs = division.Dividend + " = " + strs;

            return strs;
        }


        /// <summary>
        /// Each full ten of the quotient becomes 10 × divisor, and the last 1 to 10 units take the
        /// remainder. Quotient 23, divisor 4, remainder 3: steps 13 and 3 each add 40, then −7 ends
        /// the loop, and 4 × 3 + 3 = 15 gives "95 = 40 + 40 + 15".
        /// </summary>
        private List<int> GetFirstMethodDecomposition(IDivision division)
        {
            List<int> nums = new List<int>();
            var tempQ = division.Quotient;

            for (var i = tempQ -= 10; i > 0; i = tempQ -= 10)
                nums.Add(10 * division.Divisor);

            nums.Add(division.Divisor * (tempQ + 10) + division.Reminder);
            return nums;
        }

        private List<int> GetFourthMethodDecomposition(IDivision division)
        {
            // Splits the quotient into c1 of 2 to Quotient/2, c2 of 2 to Quotient/4, and the rest,
            // then scales each part by the divisor and adds the remainder to the last. Quotient 12
            // allows c1 up to 6 and c2 up to 3, which leaves at least 3.
            var c1 = UnityEngine.Random.Range(2, division.Quotient / 2 + 1);
            var c2 = UnityEngine.Random.Range(2, division.Quotient / 4 + 1);
            var c = division.Quotient - c1 - c2;


            var n1 = division.Divisor * c1;
            var n2 = division.Divisor * c2;
            var n3 = division.Divisor * c + division.Reminder;

            List<int> nums = new List<int>();
            nums.Add(n1);
            nums.Add(n2);
            nums.Add(n3);

            return nums;
        }

        private List<int> GetFivethMethodDecomposition(IDivision division)
        {
            List<int> nums = new List<int>();
            var tempQ = division.Quotient;

            for (var i = tempQ -= 10; i > 0; i = tempQ -= 10)
                nums.Add(10 * division.Divisor);

            nums.Add(division.Divisor * (tempQ + 10) + division.Reminder);
            return nums;
        }

        public Dictionary<DecompositionSystem, string> GenerateA104Decompositions(IDivision division)
        {
            var nums = GetFirstMethodDecomposition(division);

            _decompositions[DecompositionSystem.First] = GetDecompositionString(nums, division);
            Debug.Log("Decompositon 1 = " + _decompositions[DecompositionSystem.First]);

            // Method 2
            double faux = 0;
            int rem = 0;
            var target = division.Dividend.ToString();
            nums = new List<int>();

            // Turns each digit, from the left, into its place value plus any carry. Every part but
            // the last is trimmed to a multiple of the divisor and the excess is carried on; a
            // part below the divisor is added to the previous one. 95 with divisor 4 gives 88 with
            // 2 carried, then 5 + 2 = 7: "95 = 88 + 7".
            for (int i = 0; i < target.Length; i++)
            {
                char c = target[i];

                faux = int.Parse(c.ToString()) * Math.Pow(10, target.Length - 1 - i);
                faux = faux + rem;
                rem = 0;

                if (faux >= division.Divisor)
                {
                    if (i < target.Length - 1 && faux % division.Divisor > 0)
                    {
                        rem = (int)faux % division.Divisor;
                        faux = faux - rem;
                    }

                    nums.Add((int)faux);
                }
                else
                    nums[nums.Count - 1] += (int)faux;
            }

            // A lone part is split so the sum has two terms: 60 with divisor 6 becomes 54 + 6.
            if (nums.Count == 1)
            {
                nums[0] -= division.Divisor;
                nums.Add(division.Divisor);
            }

            _decompositions[DecompositionSystem.Second] = GetDecompositionString(nums, division);
            Debug.Log("Decompositon 2 = " + _decompositions[DecompositionSystem.Second]);

            // Method 3

            var n1 = UnityEngine.Random.Range(1, division.Quotient - division.Divisor - 2);
            var n2 = UnityEngine.Random.Range(n1 + 1, division.Quotient - division.Divisor - 1);
            var n3 = UnityEngine.Random.Range(n2 + 1, division.Quotient - division.Divisor);

            // Three rising cut points split the quotient into n1, n2 − n1, n3 − n2 and Quotient −
            // n3. Each part is scaled by the divisor, the remainder goes to one of the first
            // three, and the list is sorted largest first. Quotient 20, divisor 4, remainder 3,
            // cuts 3, 7, 12: parts 12, 16, 20, 32, giving "83 = 32 + 20 + 16 + 15".
            nums = new List<int> { n1, n2, n3 };
            nums.Sort();
            nums.Add(division.Quotient - nums[2]);
            nums[2] -= nums[1];
            nums[1] -= nums[0];

            for (int i = 0; i < nums.Count; i++)
                nums[i] *= division.Divisor;

            nums[UnityEngine.Random.Range(0, nums.Count - 1)] += division.Reminder;
            nums.Sort();
            nums.Reverse();

            _decompositions[DecompositionSystem.Third] = GetDecompositionString(nums, division);
            Debug.Log("Decompositon 3 = " + _decompositions[DecompositionSystem.Third]);

            // Method 4

            nums = GetFourthMethodDecomposition(division);

            _decompositions[DecompositionSystem.Fourth] = GetDecompositionString(nums, division);
            Debug.Log("Decompositon 4 = " + _decompositions[DecompositionSystem.Fourth]);

            return _decompositions;
        }

        /// <summary>
        /// Type is clamped, so any negative value gives entry 0 and anything above 2 gives entry 2.
        /// The entries are the first, fifth and fourth methods, in that order.
        /// </summary>
        public string GetDecomposition(IDivision division, int type = 0)
        {
            List<string> allDecompositions = GetAllDecompositions(division);

            return allDecompositions[Mathf.Clamp(type, 0, allDecompositions.Count - 1)];
        }

        /// <summary>
        /// Picks one of the three strings at random; the fourth method is random too, so each call
        /// can return a different text.
        /// </summary>
        public string GetA103RndDecomposition(IDivision division)
        {
            List<string> allDecompositions = GetAllDecompositions(division);

            return allDecompositions[UnityEngine.Random.Range(0, allDecompositions.Count)];
        }

        private List<string> GetAllDecompositions(IDivision division)
        {
            List<string> d = new List<string>();
            var nums = GetFirstMethodDecomposition(division);

            d.Add(GetDecompositionString(nums, division));
            Debug.Log("Decompositon 1 = " + d[d.Count - 1]);

            nums = GetFivethMethodDecomposition(division);
            d.Add(GetDecompositionString(nums, division));
            Debug.Log("Decompositon 5 = " + d[d.Count - 1]);

            nums = GetFourthMethodDecomposition(division);
            d.Add(GetDecompositionString(nums, division));
            Debug.Log("Decompositon 4 = " + d[d.Count - 1]);

            return d;
        }
    }
}
