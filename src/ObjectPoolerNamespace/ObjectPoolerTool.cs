/*
 * Keeps named pools of prefab copies and hands them out by tag. Start builds each pool as a queue
 * of hidden copies and indexes the pools by tag. Spawning takes a copy from the front of the
 * queue, shows it, places it, notifies any IPooledObjectTool component on it and, by default, puts
 * it back at the end of the queue, so copies are reused in turn. Instance is set in Awake, but
 * spawning only works once Start has filled the dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObjectPoolerNamespace
{
    public class ObjectPoolerTool : MonoBehaviour
    {
        [System.Serializable]
        public class Pool
        {
            /// <summary>
            /// In CanvasGroups_Alpha mode, hiding only sets the alpha to 0, so the object stays
            /// active.
            /// </summary>
            public enum ActivationMode
            {
                GameObject_Active,
                CanvasGroups_Alpha
            }

            public string _tag;
            public GameObject _prefab;
            public int _size;
            public bool _keepTransformParent;
            public Transform _poolTransform;
            public ActivationMode _activationMode;
            public Queue<GameObject> _objectPool;
        }

        [SerializeField]
        private List<Pool> _pools;
        /// <summary>
        /// This dictionary is rebuilt from _pools in Start.
        /// </summary>
        [SerializeField]
        private Dictionary<string, Pool> _poolDictionary;

        public static ObjectPoolerTool Instance { get; private set; }

        private void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            _poolDictionary = new Dictionary<string, Pool>();

            foreach (Pool pool in _pools)
            {
                pool._objectPool = new Queue<GameObject>();

                for (int i = 0; i < pool._size; ++i)
                {
                    GameObject spawnObject = null;

                    // Copies go under the prefab's own parent, or otherwise under _poolTransform,
                    // falling back to this pooler's transform when _poolTransform is null.
                    if (pool._keepTransformParent)
                    {
                        spawnObject = Instantiate(pool._prefab, pool._prefab.transform.parent);
                    }
                    else
                    {
                        spawnObject = Instantiate(pool._prefab, pool._poolTransform ?? transform);
                    }
                    
                    SetActiveState(spawnObject, pool, false);
                    pool._objectPool.Enqueue(spawnObject);
                }

                // A duplicate tag makes Add throw, which stops the pools after it from being
                // built.
                _poolDictionary.Add(pool._tag, pool);
            }
        }

        public GameObject SpownFromPool(string tag, Vector3 positon, Quaternion rotation, bool enqueueAfterSpawning = true)
        {
            if (!_poolDictionary.ContainsKey(tag))
            {
                Debug.LogWarning("Pool with tag " + tag + "doesn't exist.");
                return null;
            }

            Pool pool = _poolDictionary[tag];
            // Dequeue throws on an empty queue, for example with a size of 0, or when every copy
            // was taken with enqueueAfterSpawning set to false.
            GameObject objectToSpawn = pool._objectPool.Dequeue();

            SetActiveState(objectToSpawn, pool, true);
            objectToSpawn.transform.position = positon;
            objectToSpawn.transform.rotation = rotation;

            IPooledObjectTool pooledObject = objectToSpawn.GetComponent<IPooledObjectTool>();

            if (pooledObject != null)
            {
                pooledObject.OnObjectSpawn();
            }

            // With re-enqueueing, a pool of size 3 hands out A, B, C, A..., so the oldest copy is
            // reused even if it is still visible.
            if (enqueueAfterSpawning)
            {
                pool._objectPool.Enqueue(objectToSpawn);
            }

            return objectToSpawn;
        }

        /// <summary>
        /// Despawn puts the object back into the queue; using it on an object that was already
        /// re-enqueued puts that object in the queue twice.
        /// </summary>
        public void Despawn(string tag, GameObject spawnedObject)
        {
            if (!_poolDictionary.ContainsKey(tag))
            {
                Debug.LogWarning("Pool with tag " + tag + "doesn't exist.");
                return;
            }

            Pool pool = _poolDictionary[tag];
            SetActiveState(spawnedObject, pool, false);
            pool._objectPool.Enqueue(spawnedObject);
        }

        void SetActiveState(GameObject pooledObject, Pool pool, bool shouldActivate)
        {
            switch (pool._activationMode)
            {
                case Pool.ActivationMode.GameObject_Active:
                    pooledObject.SetActive(shouldActivate);
                    break;

                case Pool.ActivationMode.CanvasGroups_Alpha:
                    // This mode needs a CanvasGroup on the object; GetComponent returns null
                    // otherwise, and setting alpha then throws.
                    pooledObject.GetComponent<CanvasGroup>().alpha = shouldActivate ? 1 : 0;
                    break;
            }
        }
    }
}
