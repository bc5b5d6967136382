/*
 * While more than one touch is active or an item is selected, LateUpdate shows a locker image and
 * sets IsTouchingScreen; otherwise it hides the image and clears the flag. CurrentSelectedItem is
 * static, so other code can set it without holding a reference to this component.
 */
using UnityEngine;


public class WebGLMultitouchManager : MonoBehaviour
{
    #region Private Variables

    [SerializeField]
    private MultitouchLockerGL _disablerImage;

    private static GameObject _currentSelectedItem;
    #endregion Private Variables

    #region Public Methods

    public static GameObject CurrentSelectedItem { get => _currentSelectedItem; set => _currentSelectedItem = value; }

    #endregion Public Methods

    #region Properties Getter/Setter

    public bool IsTouchingScreen { get; set; }


    public MultitouchLockerGL DrawLocker
    {
        get { return _disablerImage; }
        private set { _disablerImage = value; }
    }

    public static WebGLMultitouchManager Instance { get; private set; }

    #endregion PropertiesGetter/Setter

    #region Private Methods

    private void Awake()
    {

        Destroy(gameObject);
    }

    /// <summary>
    /// Locks the activity UI while an item is selected and unlocks it once none is, but only when
    /// both the activity UI and applet instances exist.
    /// </summary>
    private static void LockUIWhileDraggingOrDrawing()
    {
        if (Core.UI.ActivityUI.Instance != null)
        {
            if (Core.Contents.Applet.Instance)
            {
                if (CurrentSelectedItem != null)
                {
                    Core.UI.ActivityUI.Instance.Lock();
                }
                else if (Core.UI.ActivityUI.Instance.IsLocked)
                {
                    Core.UI.ActivityUI.Instance.UnLock();
                }
            }
        }
    }

    private void LateUpdate()
    {
        // With no locker assigned, nothing changes, and IsTouchingScreen keeps its last value.
        if (DrawLocker != null)
        {
            // Checks both touchCount and the touches array; more than one touch in either, or any
            // selected item, counts as touching.
            if (Input.touchCount > 1 || Input.touches.Length > 1 || CurrentSelectedItem != null)
            {
                DrawLocker.gameObject.SetActive(true);
                IsTouchingScreen = true;
            }
            else
            {
                DrawLocker.gameObject.SetActive(false);
                IsTouchingScreen = false;
            }
        }
    }

    #endregion Private Methods
}
