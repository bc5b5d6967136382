/*
 * Shows the logout panel for school and school-code sessions. Start shows the object only when a
 * school code is in use or school information exists, and only then wires the logout button to
 * open the disconnect panel.
 */
using Core.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Core.CityBuilder.UI
{
    public class B2BProfilePanel : MonoBehaviour
    {
        [SerializeField] private Button _logoutButton;
        [SerializeField] private GameObject _disconnectPanelContent;

        private void Start()
        {
            var openTrainingSchoolSchoolCode = AlleraLoginData.SchoolCodeOption;
            gameObject.SetActive(openTrainingSchoolSchoolCode || AccountData.SchoolInformation != null);
            // On this early return the button stays unwired; RemoveListener in OnDestroy is then a
            // no-op for the listener that was never added.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            _logoutButton.onClick.AddListener(OnLogoutClicked);
        }

        private void OnLogoutClicked()
        {
            if (_disconnectPanelContent != null)
            {
                _disconnectPanelContent.SetActive(true);
            }
        }

        private void OnDestroy()
        {
            _logoutButton.onClick.RemoveListener(OnLogoutClicked);
        }

    }
}
