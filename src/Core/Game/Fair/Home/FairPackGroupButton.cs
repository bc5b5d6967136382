/*
 * Displays one pack group button. ModifyValues stores the id, lock state and cost and fills both
 * cost texts, ModifyUIComponents sets the sprite and label, and Initialize attaches a click
 * behaviour. A group costing 0, or any group while the subscription is premium, gets
 * FairPackGroupButtonPremiumBehaviour, which reports the group id. Other groups get
 * ShowPremiumPopUpFairButtonBehaviour. Each behaviour is added once and reused, and each clears
 * the Button's listeners in Init, so calling Initialize again replaces the click action instead of
 * stacking it.
 */
using System;
using Core.Game.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.Fair.Home
{
    public class FairPackGroupButton : MonoBehaviour
    {
        [Header("Cost variables")]
        [SerializeField] private TextMeshProUGUI _costText;
        [SerializeField] private TextMeshProUGUI _costTextShadow;
        
        [SerializeField] private GameObject _costIndicator;

        [Header("UI Components")]
        [SerializeField] private Button _button;
        [SerializeField] private GameObject _buttonGameObject;
        [SerializeField] private Image _image;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private GameObject _lockedImage;

        private int _id;
        private int _cost;
        
        //Premium behaviours
        private FairPackGroupButtonPremiumBehaviour _fairPackGroupButtonPremiumBehaviour;
        private ShowPremiumPopUpFairButtonBehaviour _showPremiumPopUpFairButtonBehaviour;
        
        private bool _lockState;

        public bool Active
        {
            set => _buttonGameObject.SetActive(value);
        }

        public bool LockState
        {
            set
            {
                _lockState = value;
                // A true LockState hides the cost indicator, and a false one shows it.
                _costIndicator.SetActive(!value);
            }
            get => _lockState;
        }

        public string Text => _text.text;

        public int PackGroupId => _id;

        public void ModifyValues(int id, bool lockState, int cost)
        {
            _id = id;
            LockState = lockState;
            _cost = cost;
            // Both text fields get the same string, so a cost of 25 shows "25" in the text and in
            // its shadow.
            _costTextShadow.text = _costText.text = cost.ToString();
            // _lockedImage follows the same rule as the cost indicator and is visible only while
            // lockState is false.
            _lockedImage.SetActive(!lockState);
        }
        
        public void ModifyUIComponents(Sprite sprite, string text)
        {
            _image.sprite = sprite;
            _text.text = text;
        }

        public void Initialize(Action<int> onClickCallback, Premium.Popup.PremiumPopupController premiumPopupController, ParentalPanelController parentalPanelController)
        {
            // Reads _cost and _id as stored by ModifyValues, so ModifyValues must run first.
            // Before that call _cost is 0, and the group is treated as free.
            if (_cost == 0 || AccountData.Subscription.IsPremium)
            {
                CreateButtonPremiumBehaviour(onClickCallback);
            }
            else
            {
                CreateShowPremiumButtonBehaviour(premiumPopupController, parentalPanelController);
            }
        }

        private void CreateShowPremiumButtonBehaviour(Premium.Popup.PremiumPopupController premiumPopupController, ParentalPanelController parentalPanelController)
        {
            // Adds the component only on the first call, so repeated Initialize calls reuse it
            // instead of stacking copies.
            if (_showPremiumPopUpFairButtonBehaviour == null)
            {
                _showPremiumPopUpFairButtonBehaviour = gameObject.AddComponent<ShowPremiumPopUpFairButtonBehaviour>();
            }

            _showPremiumPopUpFairButtonBehaviour.Init(_button, premiumPopupController, parentalPanelController);
        }

        private void CreateButtonPremiumBehaviour(Action<int> onClickCallback)
        {
            if (_fairPackGroupButtonPremiumBehaviour == null)
            {
                _fairPackGroupButtonPremiumBehaviour = gameObject.AddComponent<FairPackGroupButtonPremiumBehaviour>();
            }

            _fairPackGroupButtonPremiumBehaviour.Init(_button, onClickCallback);
            // SetId runs on every Initialize, so the click reports the id from the latest
            // ModifyValues call.
            _fairPackGroupButtonPremiumBehaviour.SetId(_id);
        }
    }
}
