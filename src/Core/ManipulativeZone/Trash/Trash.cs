/*
 * Trash area for tools dragged over it: entering plays the trash animation and marks the tool to
 * be destroyed and replaced when dropped, and leaving undoes both.
 */
using Core.ManipulativeZone.Tools;
using UnityEngine;

namespace Core.ManipulativeZone.Trash
{
    public class Trash : MonoBehaviour, ITrash
    {
        [SerializeField] private GameObject _rootGameObject;
        public GameObject RootGameObject => _rootGameObject;

        [SerializeField] private Animator _animator;
        
        private const string ANIMATOR_TRASH_BOOL = "enable";

        private int _animatorTrashBoolHash;

        #region LifeCycle methods

        private void Awake()
        {
            _animatorTrashBoolHash = Animator.StringToHash(ANIMATOR_TRASH_BOOL);
        }

        /// <summary>
        /// Only colliders whose own GameObject carries a BaseTool count; other objects pass through
        /// unaffected.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D item)
        {
            BaseTool tool = item.GetComponent<BaseTool>();
            if (tool != null)
            {
                AnimateTrash(true);
                // With both flags true, a tool dropped here is destroyed and a fresh copy is
                // issued.
                tool.SetPostEndDragBehaviour(true, true);
            }
        }

        private void OnTriggerExit2D(Collider2D item)
        {
            BaseTool tool = item.GetComponent<BaseTool>();
            if (tool != null)
            {
                AnimateTrash(false);
                tool.SetPostEndDragBehaviour(false, false);
            }
        }

        private void AnimateTrash(bool playTrashAnimation)
        {
            _animator.SetBool(_animatorTrashBoolHash, playTrashAnimation);
        }

        #endregion
    }
}
