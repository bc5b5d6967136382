/*
 * Sets up the A163 panel in one of two layouts that share its lists. V652 uses Goals[0],
 * Draggables[0..2] and four text objects; V653 uses the remaining goals and draggables plus a
 * comparison sign. Each setter calls ActivateDistribution before filling its texts.
 */
using Contents.Tools;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor8
{
    public class A163Distribution : M8GoalsDistribution
    {
        public const int NUMBER_GOALS_V652 = 1;
        public const int NUMBER_DRAGGABLES_V652 = 3;

        [SerializeField] private List<WriteObject> _numbersV652;
        [SerializeField] private WriteObject _comparationV653;

        public void SetDistributionV652(int base1, int exp1, int base2, int exp2)
        {
            ActivateDistribution(true);
            _numbersV652[0].SetText(UtilFunctions.NumberToString(base1));
            _numbersV652[1].SetText(UtilFunctions.NumberToString(exp1));
            _numbersV652[2].SetText(UtilFunctions.NumberToString(base2));
            _numbersV652[3].SetText(UtilFunctions.NumberToString(exp2));
            // Forces layout of the two base texts to rebuild now so their size fits the new text
            // in this frame.
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(_numbersV652[0].RectTransform);
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(_numbersV652[2].RectTransform);
        }

        public void SetDistributionV653(List<int> numbers, string sign)
        {
            ActivateDistribution(false);

            // Each number goes to a distinct random V653 draggable linked to
            // Goals[NUMBER_GOALS_V652 + i], so numbers[0] belongs in Goals[1]; there may be no
            // more numbers than those draggables.
            List<int> indexList = GenerateIndexList(Draggables.Count - NUMBER_DRAGGABLES_V652);
            for (int i = 0; i < numbers.Count; i++)
            {
                int randomIndex = Random.Range(0, indexList.Count);
                int draggablesIndex = indexList[randomIndex];
                Draggables[NUMBER_DRAGGABLES_V652 + draggablesIndex].Text.text = UtilFunctions.NumberToString(numbers[i]);
                Draggables[NUMBER_DRAGGABLES_V652 + draggablesIndex].PredefinedGoalCase = Goals[NUMBER_GOALS_V652 + i];
                indexList.RemoveAt(randomIndex);
            }

            _comparationV653.SetText(sign);
        }

        private void ActivateDistribution(bool isV652)
        {
            for (int i = 0; i < Goals.Count; i++)
                Goals[i].gameObject.SetActive(i < NUMBER_GOALS_V652 == isV652);

            for (int i = 0; i < Draggables.Count; i++)
                Draggables[i].gameObject.SetActive(i < NUMBER_DRAGGABLES_V652 == isV652);

            foreach (WriteObject s in _numbersV652)
                s.gameObject.SetActive(isV652);

            _comparationV653.gameObject.SetActive(!isV652);
        }

        private List<int> GenerateIndexList(int lenght)
        {
            List<int> indexList = new List<int>();

            for (int i = 0; i < lenght; i++)
                indexList.Add(i);

            return indexList;
        }
    }
}
