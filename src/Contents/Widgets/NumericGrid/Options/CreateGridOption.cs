/*
 * Option button that opens the grid creator menu. Besides handling clicks, linking it schedules
 * one automatic click at the end of the frame, so the menu opens as soon as the widget is set up.
 */
using Core.ManipulativeZone;
using System.Collections;
using System.Collections.Generic;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.NumericGrid.Options
{
    public class CreateGridOption : BaseOption
    {
        public override void LinkToWidget(IWidget widget)
        {
            if (NumericGridButtonManager.Instance != null)
            {
                NumericGridButtonManager.Instance._gridCreatorButton = _button;
            }
            base.LinkToWidget(widget);
            // Waiting a frame lets the layout controller and its singleton come into being before
            // OnClick checks them.
            StartCoroutine(WaitForWidgetInstantiation());
        }
        public override void OnClick()
        {
            // Only opens the menu while no grid is loaded. With a grid loaded, or no controller,
            // the click does nothing.
            if (NumericGridLayoutController.Instance != null && NumericGridLayoutController.Instance.CurrentGridLoaded == NumericGridLayoutController.NumericGridLoaded.None)
            {
                NumericGridLayoutController.Instance.ToggleGridCreatorMenu();
            }
        }

        IEnumerator WaitForWidgetInstantiation()
        {
            yield return new WaitForEndOfFrame();
            OnClick();
        }
    }
}
