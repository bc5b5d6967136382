/*
 * Forwards clicks on a supplied Button to a callback, passing the pack number and list index
 * captured at Init. Those values stay fixed even if the owning FairPackButton is modified later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Fair.Home
{
    public class FairPackButtonPremiumBehaviour : MonoBehaviour
    {
        private Button _button;
        private int _pack;
        private int _indexInPackList;
        private Action<int, int> _onClickCallback;
        
        public void Init(Button button, Action<int,int> onClickCallback, int pack, int indexInPackList)
        {
            _button = button;  
            _onClickCallback = onClickCallback;
            _pack = pack;
            _indexInPackList = indexInPackList;
            // This Init adds its listener without clearing the listeners already on the button.
            _button.onClick.AddListener(ButtonClicked);
        }

        private void ButtonClicked()
        {
            _onClickCallback(_pack, _indexInPackList);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveListener(ButtonClicked);
        }
    }
}
