/*
 * Calculator key that exposes its key type and a switch for its active state.
 */
using System;
using UnityEngine;

namespace Contents.AppletControllers.CalculatorOperations
{
    public interface ICalculatorKey
    {
        CalculatorKeysManager.CalculatorKeyType Type { get; }
        void SetActiveKey(bool active);
    }
}
