/*
 * Switches the A161 panel between two layouts that share one Goals list and one Draggables list.
 * The first NUMBER_GOALS_BLOCK1 goals and NUMBER_DRAGGABLES_BLOCK1 draggables belong to block 1,
 * the rest to block 2. Each setter shows its own containers and hides the other's, and block 2
 * sizes its goal row to the Roman form of the answer. Spawned generators replace the matching list
 * entry.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Utils;
using Contents.Tools;

namespace Contents.Motors.Motor8
{
    public class A161Distribution : M8GoalsDistribution
    {
        /// <summary>
        /// Block 1 owns Draggables[0..1] and Goals[0..11]; block-2 items start right after them.
        /// </summary>
        public const int NUMBER_DRAGGABLES_BLOCK1 = 2;
        public const int NUMBER_GOALS_BLOCK1 = 12;

        [SerializeField] private GameObject _goals1;
        [SerializeField] private GameObject _goals2;
        [SerializeField] private GameObject _draggables1;
        [SerializeField] private GameObject _draggables2;
        [SerializeField] public RomanNumberHelpTable _helpTable;
        [SerializeField] private TextMeshProUGUI _label;
        [SerializeField] public List<GameObject> _commas;
        [SerializeField] private List<DraggCaseGenerator> _draggGenerators;
        
        public void SetStatementBlock1(A161DataVariation1 data)
        {
            _goals1.SetActive(true);
            _goals2.SetActive(false);

            ActivateDistributionBlock1();

            _draggables1.SetActive(true);
            _draggables2.SetActive(false);
            // Values are written from Draggables[0] in order; more than NUMBER_DRAGGABLES_BLOCK1
            // values spill into block-2 slots.
            for (int i = 0; i < data.Draggables.Length; i++)
            {
                Draggables[i].Text.text = data.Draggables[i].ToString();
            }
        }

        public void SetStatementBlock2(A161DataVariation2 data)
        {
            ResetDistributionBlock2();

            _goals1.SetActive(false);
            _goals2.SetActive(true);

            _draggables1.SetActive(false);
            _draggables2.SetActive(true);
            _label.text = UtilFunctions.NumberToString(data.Answer);
            for (int i = 0; i < data.NumberDraggables; i++)
            {
                Draggables[NUMBER_DRAGGABLES_BLOCK1 + i].gameObject.SetActive(true);
            }
            // One goal per Roman character, so a three-character numeral activates Goals[12] to
            // Goals[14].
            for (int i = 0; i < UtilFunctions.ConvertToRoman(data.Answer).Length; i++)
            {
                Goals[NUMBER_GOALS_BLOCK1 + i].gameObject.SetActive(true);
            }
        }

        private void ResetDistributionBlock2()
        {
            //Desactivar todos los goals y draggables
            for (int i = 0; i < Draggables.Count - NUMBER_DRAGGABLES_BLOCK1; i++)
            {
                Draggables[NUMBER_DRAGGABLES_BLOCK1 + i].gameObject.SetActive(false);
            }
            for (int i = 0; i < Goals.Count - NUMBER_GOALS_BLOCK1; i++)
            {
                Goals[NUMBER_GOALS_BLOCK1 + i].gameObject.SetActive(false);
            }

            // Block-1 goals are hidden here because ActivateDistributionBlock1 switches them on.
            for (int i = 0; i < NUMBER_GOALS_BLOCK1; i++)
                Goals[i].gameObject.SetActive(false);
        }

        private void ActivateDistributionBlock1()
        {
            for (int i = 0; i < NUMBER_GOALS_BLOCK1; i++)
                Goals[i].gameObject.SetActive(true);

            foreach (GameObject comma in _commas)
                comma.SetActive(true);
        }

        public void InitGenerators()
        {
            // Each call subscribes again, so two calls make the handler run twice per spawn.
            for (int i = 0; i < _draggGenerators.Count; i++)
                _draggGenerators[i].OnGeneratorIsSpawned += DraggCaseGenerator_OnGeneratorIsSpawned;
        }

        /// <summary>
        /// Puts the new instance in the slot whose text matches it; when no text matches, slot 0 is
        /// replaced.
        /// </summary>
        private void DraggCaseGenerator_OnGeneratorIsSpawned(DraggCase newGenerator)
        {
            Debug.Log("EVENT: Set new generator to list");
            int draggablePosition = 0;
            for (int i = 0; i < Draggables.Count; i++)
            {
                if (Draggables[i].Text.text == (newGenerator as DraggCaseText).Text.text)
                {
                    draggablePosition = i;
                    break;
                }
            }

            Draggables[draggablePosition] = newGenerator as DraggCaseText;
        }
    }
}
