/*
 * Sets objectOver and notifies the bin's animator whenever any 2D trigger collider enters or
 * leaves, keeping the flag public for other code to read.
 */
using UnityEngine;

namespace Contents.AppletControllers.Fair.F3
{
    public class BinController : MonoBehaviour
    {
        [SerializeField] private AnimatorBin _animator;

        public bool objectOver;


        public AnimatorBin Animator => _animator;


        private void OnTriggerEnter2D(Collider2D collision)
        {
            objectOver = true;
            Animator.OnObjectEnter();
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            objectOver = false;
            Animator.OnObjectExit();
        }
    }
}
