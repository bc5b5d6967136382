/*
 * Toggles distance display for every shape. A static flag on GPShape holds the state, and each
 * shape in the controller gets its measure panel shown or hidden to match. The controller comes
 * from the serialized field or from InitOption. Lock and Unlock are empty and don't call the base
 * versions.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.Geopla.Tools
{
    public class GPDistanceVisualizerTool : GPTool
    {
        [SerializeField] private GPGeoplaController _geopla;

        public void InitOption(GPGeoplaController geoplaController)
        {
            _geopla = geoplaController;
        }

        public void ToggleVisibility()
        {
            // The static flag, not this tool's own state, decides the direction, so every instance
            // toggles the same shared setting.
            if (Shape.GPShape.ShowDistances) HideDistances(); else ShowDistances();
        }

        public void ShowDistances() 
        {
            Shape.GPShape.ShowDistances = true;

            foreach (var shape in _geopla.Shapes)
            {
                shape.MeasurePanelVisibility = true;
            }
        }

        public void HideDistances()
        {
            Shape.GPShape.ShowDistances = false;

            foreach (var shape in _geopla.Shapes)
            {
                shape.MeasurePanelVisibility = false;
            }
        }

        public override void Lock()
        {
        }

        public override void Unlock()
        {
        }
    }
}
