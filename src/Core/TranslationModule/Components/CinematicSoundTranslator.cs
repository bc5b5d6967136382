/*
 * Loads a cinematic audio bundle named by the selected enum value's name, an underscore and the
 * current language's prefix. The finished name is handed to the inherited overload.
 */
using Definitions;
using UnityEngine.Events;
using UnityEngine;

namespace Core.TranslationModule.Components
{
    public class CinematicSoundTranslator : SoundTranslator
    {
        public enum CinematicBundleNames { cinematic_audios_debug, }

        #region Attributes
        [SerializeField]
        private CinematicBundleNames _productionBundlePath;
        #endregion

        protected override void LoadAudioBundle(UnityAction callback)
        {
            string bundlePath = null;
            bundlePath = _productionBundlePath.ToString() + "_" + Languages.LANGUAGE_PREFIXES[LanguageManager.CurrentLanguage];
            LoadAudioBundle(callback, bundlePath);
        }
    }
}
