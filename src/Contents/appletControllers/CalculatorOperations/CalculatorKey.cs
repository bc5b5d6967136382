/*
 * Exposes a key's configured type and shows or hides the key by toggling the assigned button
 * object rather than this component's own GameObject.
 */
using UnityEngine;

namespace Contents.AppletControllers.CalculatorOperations
{
    public class CalculatorKey : MonoBehaviour, ICalculatorKey
    {
        [SerializeField] private CalculatorKeysManager.CalculatorKeyType _type;

        [SerializeField] private GameObject _buttonGameObject;
        public CalculatorKeysManager.CalculatorKeyType Type { get { return _type; } }

        public void SetActiveKey(bool active)
        {
            _buttonGameObject.SetActive(active);
        }
    }
}
