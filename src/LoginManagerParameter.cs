/*
 * Extends the login controller with a start screen chosen in the inspector, a lock overlay shown
 * while requests are queued, and navigation that passes a typed parameter object to the target
 * screen. GoLogin sets a static flag and InitScreen before loading the login scene. The next Awake
 * sees the flag, leaves _currentScreen alone and clears the flag, so later loads fall back to the
 * inspector screen. GoToScreen appends the target to the navigation list, delivers its parameters
 * and then animates from the previous screen.
 */
using Core.Game.Login;
using Core.Game.Login.Screens;
using Core.Others;
using UnityEngine;
using Utils;

public class LoginManagerParameter : LoginController
{
    [SerializeField]
    private LoginScreens _initialScreen;

    [SerializeField]
    private GameObject _lockingScreen;
    
    /// <summary>
    /// This is static so it outlives the scene load started by GoLogin; it is set only there and is
    /// cleared by the next Awake.
    /// </summary>
    private static bool _isExplicitLoginNavigation;

    protected override void Awake()
    {
        if(!_isExplicitLoginNavigation)
        {
            _currentScreen = _initialScreen;
        }
        else
        {
            _isExplicitLoginNavigation = false;
        }
        
        base.Awake();

        // Both static queue events call one handler, which works out visibility from the queue
        // count rather than tracking single requests. OnDestroy removes both subscriptions.
        RequestsController.OnDequeueRequest += ManageLockScreen;
        RequestsController.OnEnqueueRequest += ManageLockScreen;
    }
    
    private void ManageLockScreen(RequestsController.RequestData requestData)
    {
        _lockingScreen.SetActive(RequestsController.QueueCount > 0);
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        RequestsController.OnDequeueRequest -= ManageLockScreen;
        RequestsController.OnEnqueueRequest -= ManageLockScreen;
    }
    
    public void GoToScreen<T>(LoginScreens screen, T screenParams) where T : LoginScreenParameter
    {
        if (!CanGoToScreen(screen))
        {
            return;
        }
        SetCurrentScreen(screen);
        Component screenComponent = _currentScreenController;
        if (_screenNavigationAnimation != null)
        {
            // Stops any unfinished transition so that two animations don't move the screens at the
            // same time.
            StopCoroutine(_screenNavigationAnimation);
        }
        // This is read after SetCurrentScreen has appended the new entry, so the second-to-last
        // entry is the screen being left. With only one entry there is no previous screen.
        LoginScreenController prevScreen = _navigation.Count > 1 ? _navigation[_navigation.Count - 2].screenController : null;
        ((LoginScreenControllerParameter<T>)screenComponent).Receive(screenParams);
        _screenNavigationAnimation = StartCoroutine(NextScreenAnimation(prevScreen));
        screenComponent.gameObject.SetActive(true);
    }

    private void SetCurrentScreen(LoginScreens screenId)
    {
        LoginScreenController screenController = _currentScreenController = GetScreenController(screenId);
        _navigation.Add(new ScreenData()
        {
            screenController = screenController,
            screenId = screenId
        });
        _targetRectTransform = screenController.ScreenRectTransform;
    }
    
    public static void GoLogin(LoginScreens screen)
    {
        _isExplicitLoginNavigation = true;
        InitScreen = screen;
        SceneLoader.LoadScene("Allera_Login");
    }
}
