/*
 * Asset wrapper, creatable from the Unity Create menu, that stores one IAPConfiguration editable
 * in the Inspector.
 */
using UnityEngine;

namespace Core.IAP.Configuration
{
    [CreateAssetMenu(fileName = "IAPConfiguration", menuName = "JalleviaIAP/IAPConfiguration", order = 0)]
    public class ScriptableIAPConfigurationObject : ScriptableObject
    {
        [SerializeField]
        private IAPConfiguration _configuration;

        public IAPConfiguration Configuration => _configuration;
    }
}
