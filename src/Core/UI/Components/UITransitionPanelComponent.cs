/*
 * Exposes a serialized transition panel as a UI component and forwards animation requests, with
 * their direction and optional callback, to it unchanged.
 */
using Contents.UI.Others;
using UnityEngine;
using UnityEngine.Events;

namespace Core.UI.Components
{
    public class UITransitionPanelComponent : UIComponent
    {
        [SerializeField] private TransitionPanelController _transitionPanel = null;
        
        public TransitionPanelController TransitionPanel => _transitionPanel;
        
        public void StartAnimation(TransitionPanelController.Direction direction, UnityAction callback = null)
        {
            this.TransitionPanel.StartAnimation(direction, callback);
        }
    }
}
