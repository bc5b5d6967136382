/*
 * Sets up the family panel button. Init hides the whole object when the account has no house
 * information. It then attaches one button behaviour to this same GameObject and passes it the
 * serialized button, disconnect panel, password mediator and parental panel. School accounts get
 * the school variant and home accounts get the base behaviour.
 */
using Core.Game.Data;
using UnityEngine;
using UnityEngine.UI;


namespace Core.CityBuilder
{
    public class FamilyPanelButtonController : MonoBehaviour
    {
        [SerializeField] private Button _familyPanelButton;
        [SerializeField] private GameObject _disconnectPanelContent;
        [SerializeField] private StudentPasswordMediator _studentPasswordMediator;
        [SerializeField] private ParentalPanelController _parentalPanelController;
        
        
        public void Init()
        {
            // This only hides the object: the behaviour below is still added when no house
            // information exists, and each Init call adds a further component.
            gameObject.SetActive(AccountData.HouseInformation != null);
            FamilyPanelButtonComponentChooser();
        }

        private void FamilyPanelButtonComponentChooser()
        {
            if (!AccountData.IsHomeAccount)
            {
                gameObject.AddComponent<FamilyPanelButtonSchoolBehaviour>().Init(_familyPanelButton, 
                    _disconnectPanelContent, _studentPasswordMediator, _parentalPanelController);
            }
            else
            {
                gameObject.AddComponent<FamilyPanelButtonBehaviour>().Init(_familyPanelButton, 
                    _disconnectPanelContent, _studentPasswordMediator, _parentalPanelController);
            }
        }
    }
}
