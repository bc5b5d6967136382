/*
 * Adds an on/off state to BaseOption and keeps toggles in the same ToggleOptionGroup mutually
 * exclusive. Init finds the option's group and switches on the toggle whose prefab is the group's
 * default. Every SetToggle(true) asks OptionsController to turn off the rest of the group. OnClick
 * turns an off toggle on, and turns an on toggle off only when the group does not require one to
 * stay enabled. Subclasses react through OnClickToggle, which SetToggle never calls on its own.
 */
using Core.ManipulativeZone;
using Core.ManipulativeZone.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CleanProject.Scripts.Core.ManipulativeZone.Modules.Options
{
    public abstract class BaseToggleOption : BaseOption, IToggleOption, IOption, IInteractable, IClickable, IHasRootGameObject, ILinksToWidget
    {
        protected bool _isToggleOn;

        public ToggleOptionGroup ToggleGroup { get; private set; }
        public bool IsToggleOn => _isToggleOn;

        public abstract void OnClickToggle(bool isOn);

        /// <summary>
        /// Base Init runs first, so _optionsController is stored before SetToggle uses it below.
        /// </summary>
        public override void Init(OptionsController optionsController, global::Core.ManipulativeZone.IWidget widget, OptionGroup optionGroup, BaseOption optionPrefab, ToolController toolController)
        {
            base.Init(optionsController, widget, optionGroup, optionPrefab, toolController);

            ToggleGroup = optionGroup as ToggleOptionGroup;
            if (ToggleGroup == null)
            {
                Debug.LogError("Error trying to cast non-toggle option group. Check the option configuration");
            }

            // The default is matched against the prefab passed in, not this clone. A group with no
            // default starts with every toggle off.
            bool isEnabledByDefault = ToggleGroup.OptionEnabledByDefault != null && ToggleGroup.OptionEnabledByDefault == optionPrefab;
            // Only sets state and visuals; OnClickToggle is not called, so the default's action
            // does not run at start.
            SetToggle(isEnabledByDefault);
        }

        /// <summary>
        /// Example: in an AlwaysOneEnabled group with A on, clicking A does nothing. Clicking B
        /// turns B on and A off, through SetToggle, and only B's OnClickToggle(true) runs.
        /// </summary>
        public override void OnClick()
        {
            if (!_isToggleOn)
            {
                // State changes before the handler runs, so OnClickToggle reads the updated
                // IsToggleOn.
                SetToggle(true);
                OnClickToggle(true);
                return;
            }

            if (ToggleGroup.AlwaysOneEnabled)
            {
                return;
            }

            SetToggle(false);
            OnClickToggle(false);
        }

        /// <summary>
        /// The state changes first, then the visuals; only turning a toggle on touches the other
        /// toggles in its group.
        /// </summary>
        public void SetToggle(bool isOn)
        {
            _isToggleOn = isOn;
            UpdateVisuals();

            if (isOn)
            {
                // Only custom option instances are searched, so exclusivity covers toggles built
                // as custom options.
                _optionsController.UnhighlightAllTogglesInGroupExcept(this);
            }
        }

        /// <summary>
        /// The same tinting pass as BaseOption, with the colour coming from the toggle-aware
        /// GetColor below.
        /// </summary>
        protected override void UpdateVisuals()
        {
            Color color = GetColor();

            if (_images != null)
            {
                foreach (Image image in _images)
                {
                    image.color = color;
                }
            }

            if (_texts != null)
            {
                foreach (TextMeshProUGUI text in _texts)
                {
                    text.color = color;
                }
            }
        }

        /// <summary>
        /// Disabled wins over the on/off state. A toggle that is on but disabled shows
        /// DisabledColor and returns to OnColor when re-enabled, because _isToggleOn is kept.
        /// </summary>
        protected override Color GetColor()
        {
            Color color;
            if (!_isClickable)
            {
                color = OptionButtonConfiguration.DisabledColor;
            }
            else
            {
                color = _isToggleOn ? OptionButtonConfiguration.OnColor : OptionButtonConfiguration.OffColor;
            }

            return color;
        }
    }
}
