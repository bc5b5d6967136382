/*
 * Base for login screens that receive a parameter of type T through
 * LoginManagerParameter.GoToScreen and can navigate onward with a parameter of their own.
 */
using Core.Game.Login;
using UnityEngine;

public class LoginScreenControllerParameter<T> : LoginScreenController
{
    protected T _screenParameter;
    
    protected void GoToScreen<TSendParameter>(LoginController.LoginScreens screenId, TSendParameter screenParameters) where TSendParameter : LoginScreenParameter
    {
        if (_login == null)
        {
            // Falls back to the controller singleton, and the cast below needs it to be a
            // LoginManagerParameter.
            _login = LoginController.Instance;
        }
        ((LoginManagerParameter)_login).GoToScreen(screenId, screenParameters);
    }
    
    public void Receive(T screenParameter)
    {
        _screenParameter = screenParameter;
    }
}
