/*
 * Ties a gesture controller's line component to the shared WebGL multitouch selection so one item
 * holds it at a time. Enabling claims the selection if it is free, disabling releases it if this
 * item holds it, and destruction clears it.
 */
using UnityEngine;
using Core.Contents;

public class GestureMultitouchManager : MonoBehaviour
{
    [SerializeField] GestureController _gestureController;

    private void Awake()
    {
        // On release, the applet UI is unlocked when an applet instance exists; otherwise the
        // numeric keyboard is unlocked. In both cases this happens only if it is currently locked.
        _gestureController.OnLineComponentDisables += () =>
        {
            if (WebGLMultitouchManager.CurrentSelectedItem == _gestureController.gameObject)
            {
                WebGLMultitouchManager.CurrentSelectedItem = null;

                if (Applet.Instance)
                {
                    if (Applet.Instance.UI.IsLocked)
                        Applet.Instance.UnLockUI();
                }
                else if (NumericKeyBoard.Instance != null)
                {
                    if (NumericKeyBoard.Instance.IsLocked)
                        NumericKeyBoard.Instance?.Unlock();
                }
            }
        };

        // Claims the selection only when nothing else holds it. Without an applet it also locks
        // the numeric keyboard; the applet UI is not locked here.
        _gestureController.OnLineComponentEnables += () =>
        {
            if (WebGLMultitouchManager.CurrentSelectedItem == null)
            {
                WebGLMultitouchManager.CurrentSelectedItem = _gestureController.gameObject;

                if (!Applet.Instance && NumericKeyBoard.Instance != null)
                {
                    if (!NumericKeyBoard.Instance.IsLocked)
                        NumericKeyBoard.Instance?.Lock();
                }
            }
        };
    }

    private void OnDestroy()
    {
        // This clears the selection only when this item holds it.
        if (_gestureController != null && WebGLMultitouchManager.CurrentSelectedItem == _gestureController.gameObject)
            WebGLMultitouchManager.CurrentSelectedItem = null;
    }
}
