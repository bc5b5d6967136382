/*
 * Counted lock for one button: it becomes non-interactable on the first Lock and interactable
 * again only when matching Unlock calls bring LockingUsers back to zero.
 */
using Core.UI;
using UnityEngine;
using UnityEngine.UI;

namespace OperacionsVerticals
{
    public class ResultBtnController : UIComponent
    {
        [SerializeField] private Button _attachedButton;

        public Button AttachedButton
        {
            get => _attachedButton;
            private set => _attachedButton = value;
        }

        public override void Lock()
        {
            LockingUsers++;

            if (LockingUsers == 1)
            {
                SetKeyboardLocked(true);
            }
        }

        public override void Unlock()
        {
            LockingUsers--;

            if (LockingUsers == 0)
            {
                SetKeyboardLocked(false);
            }
        }

        private void SetKeyboardLocked(bool isLocked)
        {
            AttachedButton.interactable = !isLocked;
        }
    }
}
