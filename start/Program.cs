// The start: starts the back-end stand-in, does Unity's part for the first scene
// (AppStartLoadingAllera: creates the objects that scene holds), runs frames until the
// AppLoaderController loads its target scene or reports an error, and prints which.
//   dotnet run --project start                                 start as the device is (first start: nothing stored)
//   dotnet run --project start -- --sign-in EMAIL PASSWORD     sign in first, as the login screen does, then start
//   dotnet run --project start -- --sign-out                   forget the stored account, then start
using System;
using Core.Game.AppLoader;
using Core.Game.Login;
using Core.Game.Login.Screens;
using Core.Others;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    private const string FIRST_SCENE = "AppStartLoadingAllera";

    public static int Main(string[] args)
    {
        Backend.Server.EnsureStarted();

        if (args.Length >= 3 && args[0] == "--sign-in")
        {
            bool done = false;
            // Signed in with an account, as the main menu's account login sets it, not a school code.
            Core.Game.Data.AlleraLoginData.SchoolCodeOption = false;
            AuthenticationAPIHandler.AuthenticateAccount(args[1], args[2], LoginHouseScreenRegister.LoginOptionType.Email, string.Empty, true,
                (status, data) =>
                {
                    done = true;
                    Console.WriteLine("Sign-in: " + status.GeneralStatusCode + " " + status.GetSpecificStatusCodeAsEnum());
                });
            Runtime.RunUntil(() => done, 30f);
        }
        else if (args.Length >= 1 && args[0] == "--sign-out")
        {
            AuthenticationAPIHandler.Logout();
        }

        var result = RunFirstScene(120f);
        Console.WriteLine(result);
        return result.StartsWith("Loaded scene:") ? 0 : 1;
    }

    /// <summary>
    /// Loads the first scene with the objects it holds and runs frames until another scene is
    /// loaded or an error is reported (at most maxSeconds of game time).
    /// </summary>
    public static string RunFirstScene(float maxSeconds)
    {
        string error = null;
        var showError = ErrorManager.OnError;
        ErrorManager.OnError = (type, message) =>
        {
            error = type + (string.IsNullOrEmpty(message) ? "" : " (" + message + ")");
            showError(type, message);
        };

        try
        {
            SceneManager.LoadScene(FIRST_SCENE);
            CreateFirstSceneObjects();

            Runtime.RunUntil(() => error != null || SceneManager.GetActiveScene().name != FIRST_SCENE, maxSeconds);
        }
        finally
        {
            ErrorManager.OnError = showError;
        }

        if (error != null)
        {
            return "Error: " + error;
        }
        var scene = SceneManager.GetActiveScene().name;
        return scene != FIRST_SCENE ? "Loaded scene: " + scene : "No scene loaded after " + maxSeconds + " s";
    }

    /// <summary>The first scene's objects: the loader and the loading-texts panel it shows while texts download.</summary>
    public static AppLoaderController CreateFirstSceneObjects()
    {
        var loadingTexts = new GameObject("LoadingTexts");
        loadingTexts.SetActive(false);

        var loaderObject = new GameObject("AppLoader");
        loaderObject.SetActive(false);
        var loader = loaderObject.AddComponent<AppLoaderController>();
        typeof(AppLoaderController).GetField("_loadingTexts", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(loader, loadingTexts);
        loaderObject.SetActive(true);
        return loader;
    }
}
