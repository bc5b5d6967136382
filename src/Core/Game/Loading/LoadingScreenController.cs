/*
 * Fetches app data from the server and checks that this build's version is accepted. It then
 * decides whether the translated texts must be downloaded again. The texts version in PlayerPrefs
 * is compared with the server's. If they match and the last release file loads, no download
 * happens. Otherwise the texts are requested and written to the release file. Every path ends in
 * either OnLoadIsSuccessful or OnError.
 */
using System;
using Core.TranslationModule;
using Core.TranslationModule.Entities;
using static Core.Others.RequestPaths;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Core.Game.Loading
{
    public class LoadingScreenController : MonoBehaviour
    {
        /// <summary>
        /// JsonUtility fills these fields by matching their names against the JSON keys, so
        /// renaming a field stops it from being read.
        /// </summary>
        private struct AppDataReponse
        {
            public string[] validVersions;
            public string textsVersion;
        }

        private struct TextsResponse
        {
            public TextTranslatorEntity[] simpleTexts;
            public TextTranslatorComposedEntity[] composedTexts;
        }

        /// <summary>
        /// PlayerPrefs key holding the texts version of the last release file that was written
        /// successfully.
        /// </summary>
        private const string TEXTS_VERSION_KEY = "Texts-Version";

        bool _isSendingRequest;

        private void GetAppData()
        {
            // Stops overlapping requests. The flag is cleared as soon as the response arrives,
            // whatever its outcome, so a failed call can be retried.
            if (_isSendingRequest)
                return;
            
            _isSendingRequest = true;
            RequestsController.SendPostRequest(LoadingPaths.GET_APP_DATA, null, false, (UnityWebRequest response) =>
            {
                _isSendingRequest = false;

                if (!response.isNetworkError && !response.isHttpError)
                {
                    AppDataReponse appData = JsonUtility.FromJson<AppDataReponse>(response.downloadHandler.text);
                    if (appData.validVersions != null)
                    {
                        // Array.Find returns null when no entry matches, so the version string
                        // must match exactly. For example, a build at "1.2" passes against
                        // ["1.1","1.2"] but fails against ["1.2.0"].
                        if (Array.Find(appData.validVersions, (string p) => { return Application.version == p; })!= null)
                        {
                            bool mightNeedDownload = true;
                            
                            //Does not need to download texts
                            if (PlayerPrefs.HasKey(TEXTS_VERSION_KEY) && PlayerPrefs.GetString(TEXTS_VERSION_KEY) == appData.textsVersion)
                            {
                                // Even when the stored version matches, the texts are downloaded
                                // again if the local release file cannot be loaded.
                                mightNeedDownload = !TranslationsAPIHandler.FetchFromLastReleaseFile();
                            }
                            
                            if (mightNeedDownload)
                            {
                                RequestsController.SendPostRequest(LoadingPaths.GET_TEXTS_DATA, null, false, (UnityWebRequest textsData) =>
                                {

                                    if (!textsData.isNetworkError && !textsData.isHttpError)
                                    {
                                        TextsResponse textsResponse = JsonUtility.FromJson<TextsResponse>(textsData.downloadHandler.text);
                                        if (TranslationsAPIHandler.UpdateReleaseTextsFile(textsResponse.simpleTexts, textsResponse.composedTexts))
                                        {
                                            // The version is stored only when the file update
                                            // succeeds, so a failed write is retried on the next
                                            // load. The load is still reported as successful.
                                            PlayerPrefs.SetString(TEXTS_VERSION_KEY, appData.textsVersion);
                                        }
                                        OnLoadIsSuccessful();
                                    }
                                    else
                                    {
                                        OnError();
                                    }
                                });
                            }
                            else
                            { 
                                OnLoadIsSuccessful();
                            }
                            
                        }
                        else
                        {
                            // The server answered, but this build's version is not among the valid
                            // ones.
                            OnError();
                        }
                    }
                    else
                    {
                        OnError();
                    }
                }
                else
                {
                    OnError();
                }
            });
        }

        void OnLoadIsSuccessful()
        {

        }

        void OnError()
        {

        }
    }
}
