/*
 * Reuses instantiated grid element objects. _totalElements only grows, while _currentTotalElements
 * marks how many from the front are in use. ActiveElementsInPool builds a new list of that prefix
 * on each read, so indices passed to the enable and disable methods count from the first pooled
 * element.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.AppletControllers.DistributionDivision
{
    public class DDGridElementPool : MonoBehaviour
    {
        [SerializeField] private GameObject _gridElementPrefab;
        [SerializeField] private Transform _gridTransform;
        
        private List<DDGridElement> _totalElements = new List<DDGridElement>();
        private int _currentTotalElements;

        private List<DDGridElement> ActiveElementsInPool => _totalElements.GetRange(0, _currentTotalElements);

        /// <summary>
        /// A smaller request only lowers the active count and keeps the extra objects for reuse. A
        /// larger one instantiates the difference, e.g. 12 pooled and 15 requested creates 3 more
        /// under _gridTransform.
        /// </summary>
        public List<DDGridElement> UpdateElementsPool(int newElements)
        {
            _currentTotalElements = newElements;

            if (newElements <= _totalElements.Count)
            {
                return ActiveElementsInPool;
            }

            int difference = newElements - _totalElements.Count;
            for (int i = 0; i < difference; i++)
            {
                AddElementToPool();
            }

            return ActiveElementsInPool;
        }

        public void EnableElement(int index)
        {
            ActiveElementsInPool[index].GameObject.SetActive(true);
        }

        public DDGridElement DisableElement(int index)
        {
            var elementsInPool = ActiveElementsInPool;
            elementsInPool[index].GameObject.SetActive(false);
            return elementsInPool[index];
        }

        /// <summary>
        /// Resets and hides only the active prefix; pooled objects beyond it are left as they are.
        /// </summary>
        public void DeactivateAll()
        {
            var elementsInPool = ActiveElementsInPool;
            
            for (int i = 0; i < _currentTotalElements; i++)
            {
                elementsInPool[i].SetInitialComponentState();
                elementsInPool[i].GameObject.SetActive(false);
            }
        }

        private void AddElementToPool()
        {
            GameObject newGameObject = Instantiate(_gridElementPrefab, _gridTransform);
            _totalElements.Add(newGameObject.GetComponent<DDGridElement>());
        }
    }
}
