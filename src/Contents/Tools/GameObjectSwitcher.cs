using UnityEngine;
using static Definitions.General;

namespace Contents.Tools
{
    /// <summary>
    /// A two-state button: shows its active object or its inactive one. Clicking it activates it
    /// and raises OnActive.
    /// </summary>
    public class GameObjectSwitcher : MonoBehaviour
    {
        [SerializeField] private GameObject _activeGameObject;
        [SerializeField] private GameObject _inactiveGameObject;

        private bool _isActive;

        public bool IsActive => _isActive;

        public event VoidDelegate OnActive;

        /// <summary>
        /// Called by the button.
        /// </summary>
        public void Switch()
        {
            Active();
        }

        /// <summary>
        /// Shows the active object; OnActive is raised only when notify is true.
        /// </summary>
        public void Active(bool notify = true)
        {
            SetState(true);
            if (notify) OnActive?.Invoke();
        }

        public void Disactive()
        {
            SetState(false);
        }

        private void SetState(bool active)
        {
            _isActive = active;
            if (_activeGameObject != null) _activeGameObject.SetActive(active);
            if (_inactiveGameObject != null) _inactiveGameObject.SetActive(!active);
        }
    }
}
