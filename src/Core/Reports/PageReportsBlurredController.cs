/*
 * Routes every configured button to the premium popup, tagged with the reports caller type.
 * Listeners are added in `Start` and the same method is removed in `OnDestroy`.
 */
using Core.Premium.Popup;
using UnityEngine;
using UnityEngine.UI;


namespace Core.Reports
{
    public class PageReportsBlurredController : MonoBehaviour
    {
        [SerializeField] private PremiumPopupController _premiumPopupController;
        [SerializeField] private Button[] _buttons;

        private void Start()
        {
            for (var i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].onClick.AddListener(OnButtonClicked);
            }
        }

        private void OnButtonClicked()
        {
            // No extra callbacks are passed for this caller.
            _premiumPopupController.Show(PremiumPopupController.OriginalCallerType.REPORTS, null, null);
        }        

        private void OnDestroy()
        {
            for (var i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].onClick.RemoveListener(OnButtonClicked);
            }
        }
    }
}
