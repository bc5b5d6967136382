/*
 * Range toggle for the RandomNumberGenerator: selecting it stores the configured range and
 * immediately rolls a new number.
 */
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using Contents.Widgets.RandomNumberGenerator;
using Core.ManipulativeZone;
using UnityEngine;

namespace Contents.Widgets.RandomNumberGenerator.Options
{
    public class RangeOption : BaseToggleOption
    {
        /// <summary>
        /// Cast to NumberRangeType, so 0 means hundred and 5 means ten_million.
        /// </summary>
        [SerializeField] private int _range;

        private RandomNumberGenerator _widgetController;

        public override void LinkToWidget(IWidget widget)
        {
            base.LinkToWidget(widget);
            _widgetController = widget as RandomNumberGenerator;
        }

        public override void OnClickToggle(bool isOn)
        {
            // isOn is ignored, so every call changes the range and regenerates.
            _widgetController.ChangeRange(_range);

            _widgetController.GenerateNumber();
        }
    }
}
