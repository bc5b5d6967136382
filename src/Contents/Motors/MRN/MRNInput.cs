/*
 * Base for MRN answer inputs. Subclasses define locking and fill checks. Enable and Disable toggle
 * the whole root object, which MRNInputHandler uses to show only the current input type.
 */
using Contents.Motors.Shared;
using UnityEngine;

namespace Contents.Motors.MRN
{
    public abstract class MRNInput : MonoBehaviour
    {
        [SerializeField] private InputColorsConfiguration _inputColorsConfiguration = null;
        [SerializeField] private GameObject _rootGameObject = null;

        public abstract void Lock();
        public abstract void Unlock();
        public abstract bool AreInputsFilled();

        protected InputColorsConfiguration InputColors => _inputColorsConfiguration;
        public GameObject RootGameObject => _rootGameObject;
        
        /// <summary>
        /// These act on RootGameObject, not on this component's own GameObject.
        /// </summary>
        public void Enable() => RootGameObject.SetActive(true);
        public void Disable() => RootGameObject.SetActive(false);
    }
}
