/*
 * Builds a brick model when its view asks. A ghost request gives it the Ghost aspect, and a show
 * request gives it the grid's current appearance. Both take the solid and transparent materials
 * and the colour from the build bar's active builder.
 */
using UnityEngine;
using UnityEngine.Events;
using Utils;

namespace Contents.Widgets.CityBuilder
{
    public class ShowBrickController
    {
        private readonly Grid GRID;
        private readonly BuildBar BUILD_BAR;
        private readonly IBrickModel MODEL;

        public ShowBrickController(BuildBar buildBar, IBrickModel model, IBrickView view, Grid grid)
        {
            BUILD_BAR = buildBar;
            MODEL = model;
            GRID = grid;
            view.OnBrickMustShow += BrickView_OnShowBrick;
            view.OnBrickGhostMustShow += BrickView_OnBrickGhostMustShow;
        }

        private void BrickView_OnBrickGhostMustShow()
        {
            // With no active builder, the request is only logged and the model is left as it was.
            if (BUILD_BAR.ActiveBuilder != null)
            {
                MODEL.SetBuilt(BUILD_BAR.ActiveBuilder.Solid,
                         BUILD_BAR.ActiveBuilder.Trasparent,
                         BUILD_BAR.ActiveBuilder.Color,
                         BrickAspects.Ghost);
            }
            else
            {
                Debug.Log(UtilFunctions.ColorText(" There is no builder selected ", Color.red));
            }
        }

        private void BrickView_OnShowBrick()
        {
            // Unlike the ghost case, the aspect follows GRID.CurrentAppearance, which the grid's
            // appearance changes set.
            if (BUILD_BAR.ActiveBuilder != null)
            {
                MODEL.SetBuilt(BUILD_BAR.ActiveBuilder.Solid,
                               BUILD_BAR.ActiveBuilder.Trasparent,
                               BUILD_BAR.ActiveBuilder.Color,
                               GRID.CurrentAppearance);
            }
            else
            {
                Debug.Log(UtilFunctions.ColorText(" There is no builder selected ", Color.red));
            }
        }
    }
}
