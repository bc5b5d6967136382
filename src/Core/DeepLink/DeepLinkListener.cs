/*
 * Persistent listener that turns AppsFlyer deep-link JSON into the static active link and runs
 * that link's action in any scene its validator accepts. A link that arrives while a rejected
 * scene is open waits, and is retried on every later scene load until a reactive component
 * replaces it.
 */
using System;
using Core.DeepLink.Data;
using Core.DeepLink.Data.Interfaces;
using UnityEngine.SceneManagement;

namespace Core.DeepLink
{
    using UnityEngine;

    public class DeepLinkListener : MonoBehaviour
    {
        [SerializeField] private AppsFlyerObjectScript _appsFlyer;
        private static IDeepLink _activeDeepLink;

        public static IDeepLink ActiveDeepLink
        {
            // Never yields null: when nothing is stored, a fresh BaseDeepLink is returned.
            get => _activeDeepLink == null ? new BaseDeepLink() : _activeDeepLink;
            set => _activeDeepLink = value;
        }

        private void Awake()
        {
            // Kept across scene loads so the sceneLoaded handler stays registered.
            DontDestroyOnLoad(gameObject);
            _appsFlyer.OnDeepLinkReceived += SetDeepLink;
            SceneManager.sceneLoaded += SceneLoaded;
        }

        private void SetDeepLink(string jsonData)
        {
            var deepLinkFactory = new DeepLinkFactory();
            ActiveDeepLink = deepLinkFactory.Create(jsonData);
            ExecuteDeeplLinkActionIfIsAValidScene(SceneManager.GetActiveScene());
        }

        private void SceneLoaded(Scene sceneLoaded, LoadSceneMode loadMode)
        {
            ExecuteDeeplLinkActionIfIsAValidScene(sceneLoaded);
        }
        
        private void ExecuteDeeplLinkActionIfIsAValidScene(Scene sceneloaded)
        {
            if (ActiveDeepLink.SceneValidator.IsValidScene(sceneloaded))
            {
                _activeDeepLink.Action?.Execute();
            }
        }
    }
}
