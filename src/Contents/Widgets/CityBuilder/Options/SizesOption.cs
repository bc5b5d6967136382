/*
 * Toggle option bound in the inspector to one model size. Switching it asks OptionsBar to show
 * that size, which also raises the camera-reset event.
 */
using Core.ManipulativeZone;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using UnityEngine;
using UnityEngine.UI;


using ModelsManager = Contents.Widgets.CityBuilder.GridsManager;
using Contents.Widgets.CityBuilder.ViewSidebar;

namespace Contents.Widgets.CityBuilder.Options
{
    public class SizesOption : BaseToggleOption
    {
        [SerializeField] private ModelType _modelType;

        private Installer _widgetController;

        public override void LinkToWidget(IWidget widget)
        {
            base.LinkToWidget(widget);

            _widgetController = widget as Installer;
        }

        public override void OnClickToggle(bool isOn)
        {
            // isOn is not checked. Each case maps one ModelType to its Show method, and any other
            // value only logs an error.
            switch (_modelType)
            {
                case ModelType.T2x2:
                    _widgetController.OptionsBar.Show2x2Model();
                    return;
                case ModelType.T3x3:
                    _widgetController.OptionsBar.Show3x3Model();
                    return;
                case ModelType.T4x4:
                    _widgetController.OptionsBar.Show4x4Model();
                    return;
                case ModelType.T1x4:
                    _widgetController.OptionsBar.Show1x4Model();
                    return;
                default:
                    Debug.LogError($"Unhandled modelType: {_modelType}");
                    return;
            }
        }
    }
}
