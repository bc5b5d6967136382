/*
 * Base MonoBehaviour for an option button tied to a widget. OptionsController clones the prefab
 * and calls Init, which stores the controllers and the widget, routes the button's clicks through
 * OnClickButton, enables the option and then calls LinkToWidget. SetInteractable is the only
 * method here that changes clickability, and it recolours every listed image and text through
 * GetColor. OnClickButton drops clicks while the option is not clickable, so subclasses implement
 * OnClick without checking that state.
 */
using System.Collections.Generic;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CleanProject.Scripts.Core.ManipulativeZone.Modules.Options
{
    public abstract class BaseOption : MonoBehaviour, IOption, IInteractable, IClickable, IHasRootGameObject, ILinksToWidget
    {
        [SerializeField] private GameObject _rootGameObject;
        [SerializeField] protected Button _button;
        [SerializeField] private OptionButtonConfiguration _optionButtonConfiguration;

        [Header("Images to be color tinted. Optional")]
        [SerializeField] protected List<Image> _images;

        [Header("Texts to be color tinted. Optional")]
        [SerializeField] protected List<TextMeshProUGUI> _texts;

        /// <summary>
        /// Read by GetColor and OnClickButton; only SetInteractable writes it.
        /// </summary>
        protected bool _isClickable;
        protected OptionsController _optionsController;
        protected ToolController _toolController;

        public GameObject RootGameObject => _rootGameObject;
        /// <summary>
        /// Null until Init runs.
        /// </summary>
        public global::Core.ManipulativeZone.IWidget Widget { get; private set; }
        protected OptionButtonConfiguration OptionButtonConfiguration => _optionButtonConfiguration;

        public abstract void OnClick();

        public virtual void Init(OptionsController optionsController, global::Core.ManipulativeZone.IWidget widget, OptionGroup optionGroup, BaseOption optionPrefab, ToolController toolController)
        {
            _optionsController = optionsController;
            _toolController = toolController;
            Widget = widget;
            // Init should run once per instance: each call adds another listener, and a click then
            // reaches OnClickButton once per listener.
            _button.onClick.AddListener(OnClickButton);
            // Enabling comes before LinkToWidget, so an override of LinkToWidget can call
            // SetInteractable(false) and have it stick.
            SetInteractable(true);
            LinkToWidget(Widget);
        }

        public void SetInteractable(bool interactable)
        {
            _isClickable = interactable;
            // Colours are recomputed on every call, even when the value did not change.
            UpdateVisuals();
        }

        protected virtual void UpdateVisuals()
        {
            Color color = GetColor();

            // Both lists are optional in the inspector; a null list is skipped.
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
        /// A disabled option shows DisabledColor. A clickable one always shows OffColor here,
        /// because this class has no on state; BaseToggleOption adds OnColor.
        /// </summary>
        protected virtual Color GetColor()
        {
            if (!_isClickable)
            {
                return OptionButtonConfiguration.DisabledColor;
            }

            return OptionButtonConfiguration.OffColor;
        }

        private void OnClickButton()
        {
            // The Unity Button is never made non-interactable by SetInteractable, so presses still
            // arrive and this flag alone filters them.
            if (_isClickable)
            {
                OnClick();
            }
        }

        /// <summary>
        /// Empty by default; Init calls it last, with the same widget it just stored.
        /// </summary>
        public virtual void LinkToWidget(global::Core.ManipulativeZone.IWidget widget)
        {
        }
    }
}
