using Definitions;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Core.Others
{
    /// <summary>
    /// Reports errors: OnError logs the error, sends it to the crash log and shows the error scene.
    /// OnError is a field, so callers invoke it directly and others may wrap it.
    /// </summary>
    public static class ErrorManager
    {
        public enum ErrorType
        {
            noError,
            internetConnection,
            httpError,
            updateVersion,
            internalError,
            connectionError,
            networkError,
            loadSceneError,
            NoInternet,
            Server
        }

        public delegate void ErrorDelegate(ErrorType errorType, string message = "");

        public static ErrorDelegate OnError = ShowError;

        private static void ShowError(ErrorType errorType, string message = "")
        {
            Debug.LogError($"Error {errorType}: {message}");
            CrashlyticsHelper.Log($"Error {errorType}: {message}");
            SceneManager.LoadScene(Scenes.ERROR);
        }
    }
}
