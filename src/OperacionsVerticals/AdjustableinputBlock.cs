/*
 * Fills a fixed pool of 20 unit objects from a prefab under this block during Awake. It also finds
 * which units are inactive. Each unit stores its creation index as SiblingIndex so its order can
 * be restored later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace OperacionsVerticals
{
    public class AdjustableinputBlock : MonoBehaviour
    {
        [SerializeField]
        GameObject _prefab;
        [SerializeField]
        GridLayoutGroup _grid;

        public List<B10Unit> Units { get; private set; }

        const int MAX_PREFAB_INSTANCES = 20;

        public GridLayoutGroup Grid => _grid;

        void Awake()
        {
            Units = new List<B10Unit>();
            for (int i = 0; i < MAX_PREFAB_INSTANCES; i++)
            {
                Units.Add(Instantiate(_prefab, transform).GetComponent<B10Unit>());
                Units[i].gameObject.name = _prefab.name + i;
                Units[i].SiblingIndex = i;
            }
        }

        /// <summary>
        /// Returns null when every unit is active.
        /// </summary>
        public B10Unit GetFirstInactiveUnit()
        {
            for (int i = 0; i < Units.Count; i++)
            {
                if (Units[i].gameObject.activeSelf == false)
                {
                    return Units[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Counts only the leading active units by returning the index of the first inactive one.
        /// Active units after a gap are not counted. For example, active, active, inactive gives 2,
        /// and a fully active pool gives 20.
        /// </summary>
        public int GetActiveUnits()
        {
            for (int i = 0; i < Units.Count; i++)
            {
                if (Units[i].gameObject.activeSelf == false)
                {
                    return i;
                }
            }
            return Units.Count;
        }
    }
}
