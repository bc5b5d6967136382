/*
 * While its object is active, hides the shared login back button and hooks that button's click so
 * it deactivates _objectToDisable. Disabling shows the button again and removes the hook.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Login.Screens
{
    public class DeactivateBackButton : MonoBehaviour
    {
        [SerializeField] private GameObject _objectToDisable;

        private void OnEnable()
        {
            LoginController.Instance.BackButton.gameObject.SetActive(false);
            LoginController.Instance.BackButton.onClick.AddListener(DisableGameObject);
        }

        private void DisableGameObject()
        {
            // The null check lets the component be used with no target set.
            if (_objectToDisable != null)
            {
                _objectToDisable.SetActive(false);
            }
        }

        private void OnDisable()
        {
            LoginController.Instance.BackButton.gameObject.SetActive(true);
            LoginController.Instance.BackButton.onClick.RemoveListener(DisableGameObject);
        }
    }
}
