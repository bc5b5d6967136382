namespace Core.UI.Others {
    using UnityEngine;

    /// <summary>
    /// Contains all the references fot the Base 10 activity game
    /// </summary>
    public class UIBase10References : MonoBehaviour {
        /// <summary>
        /// Base 10 menu
        /// </summary>
        [SerializeField] private GameObject _base10Menu;
        
        /// <summary>
        /// Widgets parent
        /// </summary>
        [SerializeField] private GameObject _widgetsParent;
        
        /// <summary>
        /// Selector zone
        /// </summary>
        [SerializeField] private GameObject _selectorZone;
        
        /// <summary>
        /// Read-only accessors so activity code can reach the scene objects assigned in the
        /// inspector without changing them.
        /// </summary>
        public GameObject Base10Menu => _base10Menu;
        
        public GameObject WidgetsParent => _widgetsParent;
        
        public GameObject SelectorZone => _selectorZone;
    }
}
