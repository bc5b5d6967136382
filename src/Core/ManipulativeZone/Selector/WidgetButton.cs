/*
 * Drives one widget button in a selector. Initialize stores the controller and configurations,
 * hooks the click so it reports this widget's type to the controller, and applies the widget's
 * sprite, colour and translated name. SetAvailability must follow Initialize, since it reads the
 * stored configurations. It shows or hides the button by the course's disabled list, and makes it
 * clickable or greyed out by the activity's allowed map. SetInteractable is then ignored while the
 * widget is unavailable.
 */
using Core.ManipulativeZone.Configuration;
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Core.ManipulativeZone.Selector
{
    public class WidgetButton : MonoBehaviour
    {
        [Header("Configuration")]
        [SerializeField] private Color _backgroundImageDisabledColor;

        [Header("Serialized fields")]
        [SerializeField] private Button _button;
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private Image _widgetImage;
        [SerializeField] private TextTranslator _nameTextTranslator;
        
        private WidgetSelectorController _widgetSelectorController;
        private WidgetConfiguration _widgetConfiguration;
        private CourseWidgetsConfiguration _courseWidgetConfiguration;
        /// <summary>
        /// Set only by SetButtonAvailable; it stays false until SetAvailability runs, so
        /// SetInteractable does nothing before then.
        /// </summary>
        private bool _isAvailable;
        
        public void Initialize(WidgetSelectorController widgetSelectorController,
            CourseWidgetsConfiguration courseWidgetConfiguration, WidgetConfiguration widgetConfiguration)
        {
            _widgetSelectorController = widgetSelectorController;
            _courseWidgetConfiguration = courseWidgetConfiguration;
            _widgetConfiguration = widgetConfiguration;
            SetListeners();
            SetCosmetics();
        }

        public void SetAvailability(ActivityWidgetsConfiguration activityWidgetsConfiguration)
        {
            bool widgetEnabled = !_courseWidgetConfiguration.DisabledWidgets.Contains(_widgetConfiguration.WidgetType);
            // A widget type missing from AllowedWidgets leaves widgetAvailable false, so if it is
            // not in DisabledWidgets the button is shown but disabled.
            activityWidgetsConfiguration.AllowedWidgets.TryGetValue(_widgetConfiguration.WidgetType, out bool widgetAvailable);
            SetActive(widgetEnabled);
            SetButtonAvailable(widgetAvailable);
        }

        public void SetInteractable(bool interactable)
        {
            // Keeps a general interactable toggle from re-enabling a button that the activity does
            // not allow.
            if (!_isAvailable) return;
            _button.interactable = interactable;
        }

        public void SetActive(bool active)
        {
            gameObject.SetActive(active);
        }

        private void SetListeners()
        {
            _button.onClick.AddListener(OnButtonClicked);
        }

        private void OnButtonClicked()
        {
            _widgetSelectorController.SelectWidget(_widgetConfiguration.WidgetType);
        }

        private void SetButtonAvailable(bool isAvailable)
        {
            _isAvailable = isAvailable;
            _button.interactable = _isAvailable;
            // The disabled colour replaces the configured background colour that SetCosmetics
            // applied.
            _backgroundImage.color = _isAvailable ? _widgetConfiguration.BackgroundColor : _backgroundImageDisabledColor;
        }
        
        private void SetCosmetics()
        {
            _widgetImage.sprite = _widgetConfiguration.Image;
            _backgroundImage.color = _widgetConfiguration.BackgroundColor;
            _nameTextTranslator.SetImmediate(_widgetConfiguration.NameId, null);
        }
    }
}
