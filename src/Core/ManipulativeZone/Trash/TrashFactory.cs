/*
 * Creates one trash instance per type from a prefab map on first request, caches it and parents
 * each instance under a shared transform.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.ManipulativeZone.Trash
{
    public class TrashFactory
    {
        private readonly Dictionary<TrashController.TrashTypes, GameObject> _trashTypeToPrefabs;
        /// <summary>
        /// Filled by GetTrash; each type is instantiated at most once.
        /// </summary>
        private readonly Dictionary<TrashController.TrashTypes, ITrash> _trashTypesToInstance;
        
        private Transform _trashParent;

        public TrashFactory(Dictionary<TrashController.TrashTypes, GameObject> trashTypeToPrefabs, Transform trashParent, Definitions.General.VoidDelegate trashClickedEvent)
        {
            _trashParent = trashParent;
            _trashTypeToPrefabs = trashTypeToPrefabs;
            _trashTypesToInstance = new Dictionary<TrashController.TrashTypes, ITrash>();
        }
        
        public IEnumerable<ITrash> GetAllTrashInstances()
        {
            return _trashTypesToInstance.Values;
        }

        /// <summary>
        /// The first call for a type instantiates and caches it, and later calls return that same
        /// instance; a type missing from the prefab map makes the lookup throw
        /// KeyNotFoundException.
        /// </summary>
        public ITrash GetTrash(TrashController.TrashTypes trashType)
        {
            if (!_trashTypesToInstance.ContainsKey(trashType))
            {
                var trash = CreateTrash(trashType);

                _trashTypesToInstance[trashType] = trash;
            }
            
            return _trashTypesToInstance[trashType];
        }

        private ITrash CreateTrash(TrashController.TrashTypes trashType)
        {
            GameObject trashGameObject = Object.Instantiate(_trashTypeToPrefabs[trashType], _trashParent, false);

            // ITrash must be on the prefab's root GameObject, because GetComponent does not search
            // children.
            ITrash trash = trashGameObject.GetComponent<ITrash>();
            return trash;
        }
    }
}
