/*
 * Wraps one canvas GameObject together with two behaviour flags that CanvasController reads when
 * placing and showing widgets; activation simply toggles the object.
 */
using UnityEngine;

namespace Core.ManipulativeZone.Canvas
{
    public class CanvasModel
    {
        #region Public Properties

        public Transform WidgetsParent { get; }
        public bool DisablesWidgetsOnSelect { get; private set; }
        public bool AllowsCommonWidgets { get; private set; }
        /// <summary>
        /// Reads activeSelf, so it reports the object's own flag even when a parent is inactive.
        /// </summary>
        public bool IsActive => CanvasGO.activeSelf;

        #endregion

        #region Private Properties

        private GameObject CanvasGO { get; }

        #endregion

        #region Constructors

        public CanvasModel(GameObject canvasGo, bool disablesWidgetsOnSelect, bool allowsCommonWidgets)
        {
            CanvasGO = canvasGo;
            // Widgets are parented directly under the canvas object itself.
            WidgetsParent = canvasGo.transform;
            DisablesWidgetsOnSelect = disablesWidgetsOnSelect;
            AllowsCommonWidgets = allowsCommonWidgets;
        }

        #endregion

        #region Public Methods

        public void Activate()
        {
            CanvasGO.SetActive(true);
        }

        public void Deactivate()
        {
            CanvasGO.SetActive(false);
        }

        #endregion
    }
}
