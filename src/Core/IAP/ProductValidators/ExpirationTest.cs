/*
 * Wires a button so each click runs PremiumValidator.ValidateExpiredDate, letting the subscription
 * expiry check be triggered by hand.
 */
using CleanProject.Scripts.Core.Game.Login;
using Core.Game.Data;
using Core.Game.GameRequests.IAPModule;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Core.IAP.ProductValidators
{
    public class ExpirationTest : MonoBehaviour
    {
        [SerializeField]
        private Button ExpirationButton;

        /// <summary>
        /// ExpirationButton must be assigned in the Inspector or Awake throws.
        /// </summary>
        private void Awake()
        {
            ExpirationButton.onClick.AddListener(ExpirateDate);
        }

        private void ExpirateDate()
        {
            new PremiumValidator().ValidateExpiredDate();
        }
    }
}
