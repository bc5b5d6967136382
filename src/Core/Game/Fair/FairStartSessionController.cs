/*
 * Shows the time-up panel in a fair scene and sends the player back to the city. Init hooks the
 * panel's enter button to ReturnToCity, which plays the up transition and loads CityBuilder in its
 * callback. FairApplet calls Init and then OpenFinishSessionPanel.
 */
namespace Core.Game.Fair
{
    using UnityEngine;
    using Others;
    using CityBuilder;
    using global::Contents.UI.UtilsUI;
    using global::Contents.UI.Others;

    public class FairStartSessionController : MonoBehaviour
    {
        [SerializeField]
        private GameObject _panel;
        public GameObject FairPanel => _panel;
        
        [SerializeField]
        private GameObject _sessionPanel;

        [SerializeField]
        private JalleViaButton _enterSessionButton;

        [SerializeField]
        private TransitionPanelController _transitionPanel;
        
        public void OpenFinishSessionPanel()
        {
            _panel.SetActive(true);
        }

        public void Init()
        {
            _enterSessionButton.AttachedButton.onClick.AddListener(ReturnToCity);
        }

        public void ReturnToCity()
        {
            _transitionPanel.StartAnimation(TransitionPanelController.Direction.up, () =>
            {
                SceneLoader.LoadScene("CityBuilder");
            });
        }
    }
}
