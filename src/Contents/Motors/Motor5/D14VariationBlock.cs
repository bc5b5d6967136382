/*
 * Builds weight-sorting statements. Six distinct whole numbers are drawn from a range set by the
 * variation id, sorted in a random direction and kept in _listArray. The boxes carry no text.
 * Instead, the card setup callback, registered on the first statement, places a colored weight
 * image labelled "N kg" on card i, using _listArray[i].
 */
using Core.EventManager;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor5
{
    public class D14VariationBlock : M5VariationBlock
    {
        private const int NUM_CARDS = 6;

        private const int GRID_LAYOUT_SIZE = 160 ;

        private const string BIG_TO_SMALL_STATEMENT = "S856";
        private const string SMALL_TO_BIG_STATEMENT = "S857";

        private bool _bigToSmall;

        private int[] _listArray;

        protected override Motor5Controller.Statement GenerateVariation(string variation)
        {
            Motor5Controller.Statement statement = new Motor5Controller.Statement();

            if (Dependencies.MotorController.IsFirstStatement)
            {
                EventManager.AddListener<OnAllCardsSetUpEvent>(OnAllCardsSetUpCallback);
            }

            // Ranges are inclusive: "131" draws from 20 to 50. Each range holds at least six
            // values, which the distinct draw below needs.
            int minrange = 0;
            int maxrange = 0;
            switch (variation)
            {
                case "129":
                    minrange = 1;
                    maxrange = 10;
                    break;
                case "130":
                    minrange = 10;
                    maxrange = 20;
                    break;
                case "131":
                    minrange = 20;
                    maxrange = 50;
                    break;
                case "132":
                    minrange = 50;
                    maxrange = 100;
                    break;
            }

            statement._boxes = new Motor5Controller.SortingBox[NUM_CARDS];

            var list = new System.Collections.Generic.List<int>();

            for (var i = 0; i < NUM_CARDS; i++)
            {
                // Adds 1 to maxrange because integer Random.Range excludes its upper bound; any
                // value already drawn is redrawn.
                var random = Random.Range(minrange, maxrange + 1);
                while (list.Contains(random)) random = Random.Range(minrange, maxrange + 1);
                list.Add(random);
            }

            // The callback reads this array by card index to label each weight.
            _listArray = list.ToArray();
            // 0 sorts ascending. 1 sorts with ReverseComparer and sets big-to-small, which also
            // selects the statement text and the comparison mode.
            if (Random.Range(0, 2) == 0)
            {
                _bigToSmall = false;
                System.Array.Sort(_listArray);
            }
            else
            {
                _bigToSmall = true;
                System.Array.Sort(_listArray, new ReverseComparer());
            }

            Dependencies.MotorController.SetStatementText(_bigToSmall ? BIG_TO_SMALL_STATEMENT : SMALL_TO_BIG_STATEMENT);
            Dependencies.Resources.SetComparision(_bigToSmall);
            return statement;
        }

        private void OnAllCardsSetUpCallback(OnAllCardsSetUpEvent eventData)
        {
            for (var i = 0; i < eventData.TabernCards.Count; i++)
            {
                SetCardSize(eventData.TabernCards[i].GridLayoutGroup);
                SetUpWeightImage(eventData.TabernCards[i].GridLayoutGroup, i);
            }
        }

        /// <summary>
        /// Colors cycle through COLORS by card index: with four colors, card 5 gets index 1.
        /// </summary>
        private void SetUpWeightImage(GridLayoutGroup gridLayoutGroup, int cardIterator)
        {
            var image = Dependencies.WeightPrefab.InstantiateAndGet<Image>(gridLayoutGroup.transform);

            image.gameObject.SetActive(true);
            image.color = Dependencies.MotorController.COLORS[cardIterator % Dependencies.MotorController.COLORS.Length];
            image.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = $"{_listArray[cardIterator]} kg";
        }

        /// <summary>
        /// Shows the card's grid and makes each cell 160 by 160.
        /// </summary>
        private void SetCardSize(GridLayoutGroup gridLayoutGroup)
        {
            gridLayoutGroup.gameObject.SetActive(true);
            gridLayoutGroup.cellSize = Vector2.one * GRID_LAYOUT_SIZE;
        }
    }
}
