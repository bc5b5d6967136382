/*
 * Exposes a panel's close button through a read-write property so other code can wire or replace
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.UI.Others
{
    public class FreeAppletsExceededPanel : MonoBehaviour
    {
        [SerializeField] private Button _closeButton;

        public Button CloseButton
        {
            get => _closeButton;
            set => _closeButton = value;
        }
    }
}
