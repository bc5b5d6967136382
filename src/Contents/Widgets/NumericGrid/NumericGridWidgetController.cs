/*
 * Top-level controller of the numeric grid widget, reached by other scripts through a static
 * instance. ResetWidget clears the loaded-grid state, reloads the grid, unlocks the option buttons
 * and then resets the layout. The lock and unlock methods forward to the button manager. Reset,
 * the IResettable entry point, runs the same reset.
 */
using Core.ManipulativeZone;
using NaughtyAttributes;
using UnityEngine;
namespace Contents.Widgets.NumericGrid
{
#pragma warning disable
    public class NumericGridWidgetController : MonoBehaviour, IWidget, IHasRootGameObject, IResettable
    {
        public GameObject RootGameObject => _widgetRootGameObject;
        [SerializeField, Required] private GameObject _widgetRootGameObject;
        public WidgetConfiguration WidgetConfiguration => _widgetConfiguration;
        [SerializeField, Required] private WidgetConfiguration _widgetConfiguration;
        public static NumericGridWidgetController Instance => _instance;
        private static NumericGridWidgetController _instance;
        private void Awake()
        {
            // Each Awake overwrites the instance, so the last widget to wake is the one other
            // scripts reach.
            _instance = this;
        }

        [ContextMenu("ResetWidget")]
        public void ResetWidget()
        {
            // Set to None before LoadNumericGrid runs, so the reload starts with no grid marked as
            // loaded.
            NumericGridLayoutController.Instance.CurrentGridLoaded = NumericGridLayoutController.NumericGridLoaded.None;
            NumericGridLayoutController.Instance.LoadNumericGrid();
            // The button manager may not exist yet, so unlocking is skipped when it is missing,
            // while the layout controller is assumed to be present.
            if (NumericGridButtonManager.Instance!= null)
            {
                NumericGridButtonManager.Instance.UnlockButtons();
            }
            NumericGridLayoutController.Instance.ResetWidget();
        }

        public void LockAllButtons()
        {
            if (NumericGridButtonManager.Instance!=null)
            {
                NumericGridButtonManager.Instance.LockButtons();
            }
        }
        public void UnlockAllButtons()
        {
            if (NumericGridButtonManager.Instance!=null)
            {
                NumericGridButtonManager.Instance.UnlockButtons();
            }
        }

        public void Reset()
        {
            ResetWidget();
        }
    }
}
