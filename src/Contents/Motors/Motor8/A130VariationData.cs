/*
 * Builds the drag-and-drop boards of motor 8 for variations 639 to 660. A130VariationData and its
 * subclasses draw a sorted set of distinct digits from 1 to 9, choose whether the question asks
 * for the bigger or the smaller result, work out any number to compare against, and pick a goal
 * index for each draggable. The DistribuitonInfo classes then turn on the goals, signs and labels
 * listed for the variation and adjust them from that data. The data must be built before
 * SetDistribution runs, because most overrides cast it to a matching subclass and read its fields.
 */
using System.Collections.Generic;
using Contents.Tools;
using Core.UI.Others;
using TMPro;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;
using Debug = UnityEngine.Debug;

namespace Contents.Motors.Motor8
{
    /// <summary>
    /// Holds the positions, within the board's goal, sign and label lists, of the objects that one
    /// variation uses.
    /// </summary>
    public class DistribuitonInfo
    {
        public List<int> GoalIndexes { get; private set; }
        public List<int> SignIndexes { get; private set; }
        public List<int> LabelsIndexes { get; private set; }

        public DistribuitonInfo(List<int> goals, List<int> signs, List<int> labels)
        {
            GoalIndexes = goals;
            SignIndexes = signs;
            LabelsIndexes = labels;
        }

        /// <summary>
        /// Only turns objects on and never turns any off, so objects left active by an earlier
        /// board stay visible. Each stored index must be within its list.
        /// </summary>
        public void SetBaseDistribution(List<GoalCase> goals, List<WriteObject> signs,
            List<WriteObject> labels)
        {
            foreach (int index in GoalIndexes)
                goals[index].gameObject.SetActive(true);

            foreach (int index in SignIndexes)
                signs[index].gameObject.SetActive(true);

            foreach (int index in LabelsIndexes)
                labels[index].gameObject.SetActive(true);
        }

        public virtual void SetDistribution(int variation, int statement, A130VariationData data,
            List<GoalCase> goals, List<WriteObject> signs, List<WriteObject> labels)
        {
            SetBaseDistribution(goals, signs, labels);
        }
    }
    [System.Serializable]
    public class V640DistribuitonInfo : DistribuitonInfo
    {
        public V640DistribuitonInfo(List<int> goals, List<int> signs, List<int> labels) : base(goals, signs,
            labels)
        {
        }

        /// <summary>
        /// Hides goal 3 on even statements and goal 1 on odd ones. These are the positions that
        /// A130VariationData1 leaves out of its goal order for variation 640.
        /// </summary>
        public override void SetDistribution(int variation, int statement, A130VariationData data,
            List<GoalCase> goals, List<WriteObject> signs, List<WriteObject> labels)
        {
            SetBaseDistribution(goals, signs, labels);
            if (statement % 2 == 0)
                goals[3].gameObject.SetActive(false);
            else
                goals[1].gameObject.SetActive(false);
        }
    }

    public class V642DistribuitonInfo : DistribuitonInfo
    {
        public V642DistribuitonInfo(List<int> goals, List<int> signs, List<int> labels) : base(goals,
            signs, labels)
        {
        }

        public override void SetDistribution(int variation, int statement, A130VariationData data,
            List<GoalCase> goals, List<WriteObject> signs, List<WriteObject> labels)
        {
            SetBaseDistribution(goals, signs, labels);
            // This class also serves a second variation whose data is an A130VariationData6. Only
            // 642 has a number to write into label 0.
            if (variation == 642 ? ((A130VariationData2) data)._isQuestionBigger
                : ((A130VariationData6) data)._isQuestionBigger)
                signs[1].SetText(">");
            else
                signs[1].SetText("<");

            if (variation == 642)
                labels[0].SetText(((A130VariationData2) data)._numberToCompare.NumberToString());
        }
    }

    public class V643DistribuitonInfo : DistribuitonInfo
    {
        public const int SECOND_TYPE_FIRST_STATEMENT = 2;
        public const int THIRD_TYPE_FIRST_STATEMENT = 4;

        public V643DistribuitonInfo(List<int> goals, List<int> signs, List<int> labels) : base(goals,
            signs, labels)
        {
        }

        public override void SetDistribution(int variation, int statement, A130VariationData data,
            List<GoalCase> goals, List<WriteObject> signs, List<WriteObject> labels)
        {
            SetBaseDistribution(goals, signs, labels);
            // Statements 0 and 1 hide goal 3, statements 2 and 3 hide goal 1, and statements 4
            // onwards keep all four goals. This matches the goal orders in A130VariationData2.
            if (statement >= SECOND_TYPE_FIRST_STATEMENT && statement < THIRD_TYPE_FIRST_STATEMENT)
                goals[1].gameObject.SetActive(false);
            if (statement < SECOND_TYPE_FIRST_STATEMENT)
                goals[3].gameObject.SetActive(false);

            if (((A130VariationData2) data)._isQuestionBigger)
                signs[1].SetText(">");
            else
                signs[1].SetText("<");

            labels[0].SetText(((A130VariationData2) data)._numberToCompare.NumberToString());
        }
    }

    public class V644DistribuitonInfo : DistribuitonInfo
    {
        public V644DistribuitonInfo(List<int> goals, List<int> signs, List<int> labels) : base(goals,
            signs, labels)
        {
        }

        public override void SetDistribution(int variation, int statement, A130VariationData data,
            List<GoalCase> goals, List<WriteObject> signs, List<WriteObject> labels)
        {
            SetBaseDistribution(goals, signs, labels);
            labels[2].SetText(((A130VariationData3) data)._resultMultiplication.NumberToString());
        }
    }

    public class V646DistribuitonInfo : DistribuitonInfo
    {
        public V646DistribuitonInfo(List<int> goals, List<int> signs, List<int> labels) : base(goals,
            signs, labels)
        {
        }

        public override void SetDistribution(int variation, int statement, A130VariationData data,
            List<GoalCase> goals, List<WriteObject> signs, List<WriteObject> labels)
        {
            SetBaseDistribution(goals, signs, labels);
            // Unlike the comparison boards, this reaches the sign through SignIndexes rather than
            // using sign 1 directly.
            signs[SignIndexes[0]].SetText(":");
        }
    }

    public class V648DistribuitonInfo : DistribuitonInfo
    {
        public V648DistribuitonInfo(List<int> goals, List<int> signs, List<int> labels) : base(goals,
            signs, labels)
        {
        }

        public override void SetDistribution(int variation, int statement, A130VariationData data,
            List<GoalCase> goals, List<WriteObject> signs, List<WriteObject> labels)
        {
            SetBaseDistribution(goals, signs, labels);
            // With only two goals in the data, the third listed goal is hidden. The divisor and
            // the remainder go into labels 0 and 1.
            if (((A130VariationData5) data)._numGoals == 2)
                goals[GoalIndexes[2]].gameObject.SetActive(false);
            signs[SignIndexes[0]].SetText(":");
            labels[0].SetText(((A130VariationData5) data)._divisor.NumberToString());
            labels[1].SetText(((A130VariationData5) data)._residu.NumberToString());
        }
    }

    public class V660DistribuitonInfo : DistribuitonInfo
    {
        /// <summary>
        /// The default null lists reach the base constructor unchanged, and SetBaseDistribution
        /// loops over all three lists.
        /// </summary>
        public V660DistribuitonInfo(List<int> goals = null, List<int> signs = null,
            List<int> labels = null) : base(goals, signs, labels)
        {
            
        }

        public override void SetDistribution(int variation, int statement, A130VariationData data,
            List<GoalCase> goals, List<WriteObject> signs, List<WriteObject> labels)
        {
            SetBaseDistribution(goals, signs, labels);
            if (((A130VariationData6) data)._isQuestionBigger)
                signs[1].SetText(">");
            else
                signs[1].SetText("<");
        }
    }

    public class A130VariationData
    {
        public List<int> Draggables { get; } = new List<int>();

        public List<int> DraggablesPredefinedGoal { get; } = new List<int>();

        /// <summary>
        /// Gives the number of draggables for each statement, and the length of each list is that
        /// variation's statement count. For example, 640 has eight statements: the first four use 3
        /// digits and the rest use 4.
        /// </summary>
        public static readonly Dictionary<int, List<int>> NUM_DRAGGABLES =
            new Dictionary<int, List<int>>
            {
                {
                    639, new List<int> {4, 4, 4, 5, 5, 5}
                },
                {
                    640, new List<int> {3, 3, 3, 3, 4, 4, 4, 4}
                },
                {
                    641, new List<int> {4, 4, 5, 5, 6, 6, 6, 6}
                },
                {
                    642, new List<int> {4, 4, 4, 4}
                },
                {
                    643, new List<int> {3, 3, 4, 4, 4, 4}
                },
                {
                    660, new List<int> {2}
                }
            };

        /// <summary>
        /// Draws digits without replacement, so the same digit never appears twice and a statement
        /// can ask for at most nine. For example, a count of 4 might draw 7, 2, 9, 5, which sorts
        /// to 2, 5, 7, 9. The variation must be a key of NUM_DRAGGABLES, and the statement must be
        /// within its list.
        /// </summary>
        public A130VariationData(int variation, int statement)
        {
            List<int> allDraggables = new List<int>
                {1, 2, 3, 4, 5, 6, 7, 8, 9};
            for (int i = 0; i < NUM_DRAGGABLES[variation][statement]; i++)
            {
                int index = Random.Range(0, allDraggables.Count);
                Draggables.Add(allDraggables[index]);
                allDraggables.RemoveAt(index);
            }

            Draggables.Sort();
        }

        /// <summary>
        /// Leaves Draggables empty, for subclasses whose digits are not drawn here.
        /// </summary>
        public A130VariationData()
        {
        }

        /// <summary>
        /// Variations 644 and 645 count their statements from A130VariationData3's predefined
        /// answers. Any variation not listed is logged and treated as having one statement.
        /// </summary>
        public static int GetNumStatements(int variation)
        {
            switch (variation)
            {
                case 639:
                case 640:
                case 641:
                case 642:
                case 643:
                case 660:
                    return NUM_DRAGGABLES[variation].Count;
                case 644:
                case 645:
                    return A130VariationData3.PREDEF_ANSWERS[variation].Count;
                case 646:
                case 647:
                    return 1;
                case 648:
                    return 9;
            }

            Debug.Log("Missing GetNumStatements");
            return 1;
        }
    }

    public class A130VariationData1 : A130VariationData
    {
        public bool _isQuestionBigger = false;

        public A130VariationData1(int variation, int statement,
            Dictionary<int, DistribuitonInfo> distributionInfo) : base(variation, statement)
        {
            // Reversing the sorted digits puts them in descending order when the bigger result is
            // asked for.
            _isQuestionBigger = Random.value > 0.5f;
            if (_isQuestionBigger)
                Draggables.Reverse();
            // Variation 640 uses one goal fewer than it lists, because V640DistribuitonInfo hides
            // one of them.
            int size = distributionInfo[variation].GoalIndexes.Count;
            if (variation == 640)
                size--;

            for (int i = 0; i < size; i++)
                DraggablesPredefinedGoal.Add(PossiblePreferedGoal(distributionInfo, variation,
                    statement, i));
        }

        /// <summary>
        /// Maps the position of a draggable to the goal index it belongs in. Variations other than
        /// 639 to 641 get 0.
        /// </summary>
        private int PossiblePreferedGoal(Dictionary<int, DistribuitonInfo> distributionInfo,
            int variation, int statement, int draggable)
        {
            switch (variation)
            {
                case 639:
                    return distributionInfo[variation].GoalIndexes[draggable];
                case 640:
                    List<int> orderList;

                    // Odd statements skip GoalIndexes position 1 and even statements skip position
                    // 3. These are the same goals that V640DistribuitonInfo hides.
                    if (statement % 2 != 0)
                        orderList = new List<int> {0, 2, 3};
                    else
                        orderList = new List<int> {2, 0, 1};

                    return distributionInfo[variation].GoalIndexes[orderList[draggable]];
                case 641:
                    List<int> order = new List<int> {0, 2, 3, 1};
                    if (!_isQuestionBigger)
                    {
                        // When the smaller result is asked for, the order {0, 2, 3, 1} becomes {0,
                        // 2, 1, 3}, which swaps the goals for the last two draggables.
                        order[2] -= 2;
                        order[3] += 2;
                    }

                    return distributionInfo[variation].GoalIndexes[order[draggable]];
            }

            return 0;
        }
    }

    public class A130VariationData2 : A130VariationData
    {
        public bool _isQuestionBigger = false;
        public int _numberToCompare;

        public A130VariationData2(int variation, int statement,
            Dictionary<int, DistribuitonInfo> distributionInfo) : base(variation, statement)
        {
            _isQuestionBigger = Random.value > 0.5f;
            if (_isQuestionBigger)
                Draggables.Reverse();

            switch (variation)
            {
                case 642:
                    if (_isQuestionBigger)
                    {
                        // The digits are descending here, so Draggables[0] and Draggables[1] are
                        // the two largest. Their product is rounded down to a ten, and if it
                        // already is a multiple of ten the code steps one ten further down, so the
                        // result is always below the product. For example, 9 and 8 give 72, which
                        // becomes 70, while 8 and 5 give 40, which becomes 30.
                        _numberToCompare = (Draggables[0] * Draggables[1] / 10) * 10;
                        if (_numberToCompare == Draggables[0] * Draggables[1])
                            _numberToCompare -= 10;
                    }
                    else
                    {
                        // The digits are ascending, so the two smallest digits are multiplied and
                        // one is added. For example, 1 and 2 give 3.
                        _numberToCompare = Draggables[0] * Draggables[1] + 1;
                    }

                    break;
                case 643:
                    // Statements 0 to 3 use a one-digit by two-digit product. Statements 2 and 3
                    // draw four digits but read only the first three.
                    if (statement < V643DistribuitonInfo.THIRD_TYPE_FIRST_STATEMENT)
                    {
                        if (_isQuestionBigger)
                        {
                            // The digits are descending, for example 9, 8, 7, which gives 720.
                            _numberToCompare = Draggables[0] * Draggables[1] * 10;
                        }
                        else
                        {
                            // Integer division rounds the product down to a ten and then adds one
                            // ten, so the result is above the product. For example, 2, 3, 5 gives
                            // 2 × 35 = 70, which becomes 80, and 72 would also become 80.
                            _numberToCompare = ((Draggables[0] * (Draggables[1] * 10 + Draggables[2]) /
                                                 10) + 1) * 10;
                        }
                    } // 2X2
                    else
                    {
                        if (_isQuestionBigger)
                        {
                            // The two-digit by two-digit case. For example, descending digits 9,
                            // 8, 7, 6 give 7200.
                            _numberToCompare = Draggables[0] * Draggables[1] * 100;
                        }
                        else
                        {
                            // The first and third digits form one factor and the second and fourth
                            // form the other. For example, ascending digits 1, 2, 3, 4 give 13 ×
                            // 24 = 312, which becomes 320.
                            _numberToCompare =
                                (((Draggables[0] * 10 + Draggables[2]) * (Draggables[1] * 10 + Draggables[3]) /
                                  10) + 1) * 10;
                        }
                    }

                    break;
            }

            int size = distributionInfo[variation].GoalIndexes.Count;
            // The one-digit by two-digit boards of 643 use three of their four goals, since
            // V643DistribuitonInfo hides one.
            if (variation == 643 && statement < V643DistribuitonInfo.THIRD_TYPE_FIRST_STATEMENT)
                size--;
            
            for (int i = 0; i < size; i++)
                DraggablesPredefinedGoal.Add(PossiblePreferedGoal(distributionInfo, variation,
                    statement, i));
        }

        /// <summary>
        /// Any variation other than 642 is handled as 643 and goes by the statement ranges set out
        /// in V643DistribuitonInfo.
        /// </summary>
        private int PossiblePreferedGoal(Dictionary<int, DistribuitonInfo> distributionInfo,
            int variation, int statement, int draggable)
        {
            if (variation == 642)
            {
                return distributionInfo[variation].GoalIndexes[draggable];
            }
            else if (statement < V643DistribuitonInfo.SECOND_TYPE_FIRST_STATEMENT)
            {
                // Skips GoalIndexes position 3, which is the goal that V643DistribuitonInfo hides
                // for statements 0 and 1.
                List<int> orderList = new List<int> {2, 0, 1};
                return distributionInfo[variation].GoalIndexes[orderList[draggable]];
            }
            else if (statement < V643DistribuitonInfo.THIRD_TYPE_FIRST_STATEMENT)
            {
                // Skips position 1, which is the goal hidden for statements 2 and 3.
                List<int> orderList = new List<int> {0, 2, 3};
                return distributionInfo[variation].GoalIndexes[orderList[draggable]];
            }
            else
            {
                List<int> order = new List<int> {0, 2, 3, 1};
                // When the smaller result is asked for, the order becomes {0, 2, 1, 3}, as in the
                // 641 case of A130VariationData1.
                if (!_isQuestionBigger)
                {
                    order[2] -= 2;
                    order[3] += 2;
                }

                return distributionInfo[variation].GoalIndexes[order[draggable]];
            }
        }
    }
}
