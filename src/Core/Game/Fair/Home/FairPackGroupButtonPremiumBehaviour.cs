/*
 * Routes clicks on a supplied Button to a callback with the group id given through SetId. The id
 * is read at click time, so SetId can follow Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Fair.Home
{
    public class FairPackGroupButtonPremiumBehaviour : MonoBehaviour
    {
        private Button _button;
        private int _id;
        private Action<int> _onClickCallback;

        public void Init(Button button, Action<int> onClickCallback)
        {
            _button = button;  
            // Clearing all listeners first means that a second Init replaces the click action
            // rather than adding to it.
            _button.onClick.RemoveAllListeners();
            _onClickCallback = onClickCallback;
            _button.onClick.AddListener(ButtonClicked);
        }

        public void SetId(int id)
        {
            _id = id;
        }
        
        private void ButtonClicked()
        {
            _onClickCallback(_id);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(ButtonClicked);            
        }
    }
}
