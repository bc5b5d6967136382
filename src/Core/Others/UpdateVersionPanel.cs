using Core.TranslationModule;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Others
{
    public class UpdateVersionPanel : MonoBehaviour
    {
        [SerializeField] private Button _updateBtn;

        [SerializeField] private string _androidAppLinkId;
        [SerializeField] private string _iosAppLinkId;
        [SerializeField] private string _windowsAppLinkId;
        [SerializeField] private string _linuxAppLinkId;
        [SerializeField] private string _webGLAppLinkId;

        private void Start()
        {
            _updateBtn.interactable = false;
            StartTranslations();
        }

        private void StartTranslations()
        {
            if (!TranslationsAPIHandler.IsFetched)
            {
                if (!TranslationsAPIHandler.IsFetching)
                {
                    TranslationsAPIHandler.FetchData();
                }
                TranslationsAPIHandler.OnFetchCompleted += () => UpdateLink();
            }
            else
            {
                UpdateLink();
            }
        }

        private void UpdateLink()
        {
            _updateBtn.interactable = true;

            string _appLinkId = _androidAppLinkId;
            #if UNITY_IOS
                _appLinkId = _iosAppLinkId;
            #elif UNITY_STANDALONE_WIN
                _appLinkId = _windowsAppLinkId;
            #elif UNITY_STANDALONE_LINUX
                _appLinkId = _linuxAppLinkId;
            #elif UNITY_WEBGL
                _appLinkId = _webGLAppLinkId;
            #endif

            var link = TextTranslator.GetCurrentLanguageValue(_appLinkId, 0, out _, false);

            _updateBtn.onClick.AddListener(() =>
            {
                Application.OpenURL(link);
            });
        }
    }
}
