/*
 * Turns an integer into a grid of egg trays: NeededEggTrays splits the value into per-tray counts,
 * GenerateEggsGridLayout clones a template grid under the parent and sizes its cells for that many
 * trays, and one EggTray clone per count is placed in the new grid. Awake must run first, because
 * it records the parent size that each layout pass restores. Each call destroys the grid made by
 * the previous call, so trays do not pile up.
 */
using System.Collections.Generic;
using Contents.AppletControllers.A3.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons
{
    public class NumberAsEggs : MonoBehaviour
    {
        [SerializeField] private EggTray _eggTrayReference;

        [SerializeField] private GridLayoutGroup _parentGridLayout;

        /// <summary>
        /// Template grid, kept inactive between calls and switched on only while it is cloned, so
        /// the clone starts out active.
        /// </summary>
        [SerializeField] private GridLayoutGroup _defaultGridLayout;
        [SerializeField] private RectTransform _parentRectTransform;

        private Vector2 _parentGridLayoutOriginalSize;

        private GridLayoutGroup _generatedGridLayout;

        readonly EggCategory _eggCategory = new EggCategory();
        /// <summary>
        /// Per-tray cap used only by the one-argument SetRepresentation; the tray split itself uses
        /// the egg category's own capacity.
        /// </summary>
        private const int MAX_EGGS_PER_TRAY = 10;

        public void SetRepresentation(int value)
        {
            List<int> neededEggTrays = NeededEggTrays(value);

            GridLayoutGroup generateGridLayoutGroup = GenerateEggsGridLayout(neededEggTrays.Count);
            int maxEggs = MAX_EGGS_PER_TRAY;

            for (int index = 0; index < neededEggTrays.Count; index++)
            {
                EggTray eggtray = Instantiate(_eggTrayReference, generateGridLayoutGroup.transform);
                eggtray.SetEggTray(neededEggTrays[index], generateGridLayoutGroup.cellSize, maxEggs);
            }
        }

        public void SetRepresentation(int value, Range range)
        {
            List<int> neededEggTrays = NeededEggTrays(value);

            GridLayoutGroup generateGridLayoutGroup = GenerateEggsGridLayout(neededEggTrays.Count);
            // A range whose maximum exceeds half the category capacity gets full trays, otherwise
            // half-size ones; with a capacity of 10, a MaxRange of 7 gives 10 and a MaxRange of 5
            // gives 5.
            int maxEggs = range.MaxRange > (_eggCategory.MAX_EGGS_PER_TRAY / 2) ? _eggCategory.MAX_EGGS_PER_TRAY : (_eggCategory.MAX_EGGS_PER_TRAY / 2);
            for (int index = 0; index < neededEggTrays.Count; index++)
            {
                EggTray eggTray = Instantiate(_eggTrayReference, generateGridLayoutGroup.transform);
                // Values that fit in half a tray take their tray out of grid positioning.
                if (value <= _eggCategory.MAX_EGGS_PER_TRAY / 2)
                {
                    eggTray.EggTrayLayoutElement.ignoreLayout = true;
                }
                eggTray.SetEggTray(neededEggTrays[index], generateGridLayoutGroup.cellSize, maxEggs);
            }
        }

        /// <summary>
        /// It calculates how many eggtrays does the passed value needs to be instantiated
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private List<int> NeededEggTrays(int value)
        {
            // Full trays come first, then the remainder; with a capacity of 10, 23 gives [10, 10,
            // 3]. Zero or a negative value gives [0], a single empty tray.
            List<int> result = new List<int>();

            int integerTrayAmount = value / _eggCategory.MAX_EGGS_PER_TRAY;
            for (int integerIndex = 0; integerIndex < integerTrayAmount; integerIndex++)
            {
                result.Add(_eggCategory.MAX_EGGS_PER_TRAY);
            }

            int decimalEggTray = value % _eggCategory.MAX_EGGS_PER_TRAY;
            if (decimalEggTray > 0)
            {
                result.Add(decimalEggTray);
            }

            if (result.Count == 0)
            {
                result.Add(0);
            }

            return result;
        }

        private void Awake()
        {
            _parentGridLayoutOriginalSize = new Vector2(_parentRectTransform.rect.width, _parentRectTransform.rect.height);
        }

        /// <summary>
        /// Generates a GridLayout from a "prefab", and ajust it to match
        /// the amount of egg trays to be shown
        /// </summary>
        /// <param name="eggTraysAmount"></param>
        /// <param name="spacing"></param>
        /// <returns></returns>
        private GridLayoutGroup GenerateEggsGridLayout(int eggTraysAmount, int spacing = 30)
        {
            // Resets the parent cell to the size captured in Awake; its x is the width shared
            // among the trays below.
            _parentGridLayout.cellSize = _parentGridLayoutOriginalSize;

            _defaultGridLayout.gameObject.SetActive(true);

            if (_generatedGridLayout != null)
            {
                _generatedGridLayout.gameObject.SetActive(false);
                Destroy(_generatedGridLayout.gameObject);
            }

            GridLayoutGroup settedGridLayout = Instantiate(_defaultGridLayout, _parentGridLayout.transform);
            _generatedGridLayout = settedGridLayout;

            float cellSize;

            // The tray count indexes the preset table, so a count outside that table throws.
            int constraintCount = _eggCategory.EGGS_CONSTRAIN_PRESETS[eggTraysAmount];
            bool isHorizontal = _parentRectTransform.rect.width > _parentRectTransform.rect.height;
            float width = _parentGridLayout.cellSize.x;

            // A wide parent fixes the row count and shares the width among the resulting columns:
            // for width 1000, spacing 30, 5 trays and 2 rows, (1000 − 60) / ceil(2.5) ≈ 313. A
            // tall parent fixes the columns instead, giving 940 / 2 = 470.
            if (isHorizontal)
            {
                settedGridLayout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
                cellSize = (width - (spacing * constraintCount)) / Mathf.CeilToInt((float)eggTraysAmount / constraintCount);
            }
            else
            {
                settedGridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
                cellSize = (width - (spacing * constraintCount)) / constraintCount;
            }

            settedGridLayout.cellSize = new Vector2(cellSize, cellSize * _eggCategory.EGG_TRAY_PARAMETERS.HEIGHT_RATIO);
            settedGridLayout.constraintCount = constraintCount;
            settedGridLayout.spacing = Vector2.one * spacing;

            _defaultGridLayout.gameObject.SetActive(false);

            return settedGridLayout;
        }
    }
}
