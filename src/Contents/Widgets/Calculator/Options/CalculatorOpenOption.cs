/*
 * Toggle option that shows or hides the calculator's root GameObject to match the toggle state,
 * and does nothing when its Widget is not a Calculator.
 */
using System;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;

namespace Contents.Widgets.Calculator.Options
{
    /// <summary>
    /// Initial option for calculator handling
    /// </summary>
    public class CalculatorOpenOption : BaseToggleOption
    {
        public override void OnClickToggle(Boolean isOn)
        {
            Calculator targetCalculator = Widget as Calculator;
            if (targetCalculator != null)
            {
                targetCalculator.RootGameObject.SetActive(isOn);
            }
        }
    }
}
