/*
 * Trash variant that only exposes its root GameObject, so TrashController can show or hide it.
 */
using Core.ManipulativeZone.Selector;
using UnityEngine;

namespace Core.ManipulativeZone.Trash
{
    public class OldDraggableGameObjectTrash : MonoBehaviour, ITrash
    {
        [SerializeField] private GameObject _rootGameObject;
        public GameObject RootGameObject => _rootGameObject;
    }
}
