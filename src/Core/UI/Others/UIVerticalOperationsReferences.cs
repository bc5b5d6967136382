namespace Core.UI.Others {
    using OperacionsVerticals;
    using UnityEngine;

    /// <summary>
    /// Contains all the references fot the Vertical Operations activity game
    /// </summary>
    public class UIVerticalOperationsReferences : MonoBehaviour {
        /// <summary>
        /// Vertical ops menu
        /// </summary>
        [SerializeField] private GameObject _verticalOpsMenu;
        
        /// <summary>
        /// Vertical operations controller
        /// </summary>
        [SerializeField] private OperacionsVeticalsGlobal_Controller _verticalOps;
        
        /// <summary>
        /// Read-only accessors for the inspector-assigned menu and controller of the activity.
        /// </summary>
        public GameObject VerticalOpsMenu => _verticalOpsMenu;
        
        public OperacionsVeticalsGlobal_Controller VerticalOps => _verticalOps;
    }
}
