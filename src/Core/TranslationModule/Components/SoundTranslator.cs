/*
 * Turns the text shown by the sibling TextTranslator into an ordered list of voice clips and plays
 * them one after another. Each non-empty OnTextIsUpdated makes LoadClips gather the decoded keys
 * and expand number keys through a per-language NumberSoundManager. The keys are queued on a
 * SoundAddressableLoader, and on completion the clips, total duration and loaded flag update and
 * OnClipsAreUpdated fires. Play runs a coroutine that plays each clip through SoundManager and
 * waits its length. Asset bundles are shared across instances through static fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Core.TranslationModule.Dictionaries;
using Core.TranslationModule.NumberSoundManagers;

namespace Core.TranslationModule.Components
{
    [RequireComponent(typeof(TextTranslator))]
    public class SoundTranslator : MonoBehaviour
    {
        #region VARIABLES  
        /// <summary>
        /// Bundle names exist for only four languages; the one-argument LoadAudioBundle indexes
        /// this table, so any other CurrentLanguage throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<SystemLanguage, string> AUDIO_BUNDLE_PATHS = new Dictionary<SystemLanguage, string>
        {
            { SystemLanguage.Catalan, "ab_sounds_cat" },
            { SystemLanguage.Spanish, "ab_sounds_esp" },
            { SystemLanguage.English, "ab_sounds_eng" },
            { SystemLanguage.Basque, "ab_sounds_eus" }
        };

        [SerializeField] private VoiceTypes _voiceType;
        private List<AudioClip> _audioClips;

        /// <summary>
        /// Keyed by the same four languages; LoadClips throws when a number key appears while
        /// CurrentLanguage is missing here.
        /// </summary>
        private readonly Dictionary<SystemLanguage, NumberSoundManager> _numberSoundManagers = new Dictionary<SystemLanguage, NumberSoundManager>
        { 
            { SystemLanguage.Catalan, new CatNumberSoundManager() }, 
            { SystemLanguage.Spanish, new EspNumberSoundManager() },
            { SystemLanguage.English, new EngNumberSoundManager() },
            { SystemLanguage.Basque, new EusNumberSoundManager() }
        };
        /// <summary>
        /// Static, so one bundle is current for every SoundTranslator, and LoadedBundles caches
        /// bundles by name across instances.
        /// </summary>
        protected static AssetBundle SoundsBundle;

        private SystemLanguage _lastLanguage;
        private bool _areClipsLoaded;
        private TextTranslator _attachedTranslator;
        private IEnumerator _playSoundCoroutine;
        private bool _isPlaying;
        private float _clipsDuration;
        private List<AudioClip> _lastClips;
        protected static Dictionary<string, AssetBundle> LoadedBundles = new Dictionary<string, AssetBundle>();
        private SoundAddressableLoader _lastLoadingQueue;
        /// <summary>
        /// Extra clips that number keys add beyond one per key, subtracted by ThereIsMissingAudio
        /// so clip and key counts stay comparable.
        /// </summary>
        private int _numbersLoadedCounter;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Compares the previous and current clip lists by clip name in order. It is true when
        /// counts differ, when exactly one list is null, or at the first name mismatch, and false
        /// when both are null or every name matches. After a language change both lists are nulled,
        /// so the first reload gives true.
        /// </summary>
        public bool AreDifferentClips { get
            {
                bool areDifferent = true;
                if(_lastClips != null && _audioClips != null && _lastClips.Count == _audioClips.Count)
                {
                    int i = 0;
                    for (; i < _lastClips.Count; i++)
                    {
                        if (_lastClips[i].name != _audioClips[i].name)
                        {
                            break;
                        }
                    }
                    areDifferent = i != _lastClips.Count;
                }
                else if (_lastClips == null && _audioClips == null)
                {
                    areDifferent = false;
                }

                return areDifferent;
            } 
        }
        public TextTranslator TargetTextTranslator { get => _attachedTranslator; }
        public bool IsPlaying { get => _isPlaying; }
        public float ClipsDuration { get => _clipsDuration; }
        public bool AreClipsLoaded { get => _areClipsLoaded; }
        public VoiceTypes VoiceType { get => _voiceType; set { _voiceType = value; UpdateAudioClips(); } }
        #endregion

        #region CALLBACKS
        public delegate void VoidDelegate();
        public event VoidDelegate OnClipsAreUpdated;

        public event UnityAction OnClipsArePlayed;
        #endregion

        #region METHODS
        /// <summary>Returns the audio clip name for a sound module, given a text id and a voice type</summary>
        public static string GetAudioClipName(string textId, out bool found, VoiceTypes voiceType = VoiceTypes.defaultVoice)
        {
            string audioName = string.Empty;
            found = false;
                
            // Only the simple dictionary is searched; on a miss the result stays string.Empty and
            // found stays false. An unlisted voice type reads the default audio field.
            if (TextTranslationDictionary.TextTranslations.TryGetValue(textId, out Entities.TextTranslatorEntity entity))
            {
                found = true;

                switch (voiceType)
                {
                    case VoiceTypes.defaultVoice:
                        audioName = entity.audio;
                        break;
                    case VoiceTypes.tet:
                        audioName = entity.audioTet;
                        break;
                    case VoiceTypes.superTet:
                        audioName = entity.audioSuperTet;
                        break;
                    case VoiceTypes.superMegaTet:
                        audioName = entity.audioSuperMegaTet;
                        break;
                    default:
                        audioName = entity.audio;
                        break;
                }

            }
            return audioName;
        }

        [ContextMenu("Update audio clips")]
        public void UpdateAudioClips()
        {
            LoadClips();
        }

        protected virtual void LoadAudioBundle(UnityAction callback)
        {
            LoadAudioBundle(callback, AUDIO_BUNDLE_PATHS[LanguageManager.CurrentLanguage]);
        }
        /// <summary>
        /// On a cache hit callback runs at once and SoundsBundle is left as it was. On a miss the
        /// bundle in SoundsBundle is unloaded first, and the new bundle becomes current and cached
        /// only if loading succeeds. callback runs whether or not the load succeeded.
        /// </summary>
        protected void LoadAudioBundle(UnityAction callback, string bundleName)
        {
            if (!LoadedBundles.ContainsKey(bundleName))
            {
                UnloadAudioBundle();
                Utils.AssetBundleLoader.LoadBundle(bundleName, (bool isLoaded, AssetBundle bundle) =>
                {
                    if (isLoaded)
                    {
                        SoundsBundle = bundle;
                        LoadedBundles.Add(bundleName, SoundsBundle);
                    }

                    callback?.Invoke();
                });
            }
            else
            {
                callback?.Invoke();
            }
        }
        /// <summary>
        /// Drops the cache entry that points at SoundsBundle and then unloads it with Unload(true),
        /// which also unloads assets loaded from it; breaking right after Remove keeps the foreach
        /// from advancing over a modified dictionary.
        /// </summary>
        public static void UnloadAudioBundle()
        {
            if (SoundsBundle == null)
            {
                return;
            }
            foreach (var loadedBundle in LoadedBundles)
            {
                if (loadedBundle.Value == SoundsBundle)
                {
                    LoadedBundles.Remove(loadedBundle.Key);
                    break;
                }
            }
            SoundsBundle.Unload(true);
            SoundsBundle = null;
        }
        /// <summary>
        /// Compares the clip count, less the extras number keys add, with the translator's decoded
        /// keys. Example: id X plus decoded key N25 expanding to three audio keys gives a counter
        /// of 2; if four clips load, 4 − 2 = 2 ≥ 1 and nothing is reported missing.
        /// </summary>
        public bool ThereIsMissingAudio()
        {
            int clipsTotalLength = _audioClips.Count;
            clipsTotalLength -= _numbersLoadedCounter;

            if (clipsTotalLength >= _attachedTranslator.DecodedTextKeys.Count)
            {
                return false;
            }
            Debug.Log(Utils.UtilFunctions.ColorText($"There is a missing audio in a playable text\n Audios: {clipsTotalLength}- Texts: {_attachedTranslator.DecodedTextKeys.Count}", Color.red));
            return true;
        }

        [ContextMenu("Play sound")]
        public void Play()
        {
            Stop();
            _playSoundCoroutine = PlaySoundCoroutine();
            StartCoroutine(_playSoundCoroutine);
        }
        public void Stop()
        {
            if (_playSoundCoroutine != null)
            {
                StopCoroutine(_playSoundCoroutine);
                SoundManager.Instance.StopVoice();
                _playSoundCoroutine = null;
                _isPlaying = false;
            }
        }
        #endregion

        #region MONOBEHAVIOUR
        private void Awake()
        {
            // Records the starting language so HandleLastLanguage can detect a later change, and
            // subscribes to the translator's updates, which drive every clip reload.
            _lastLanguage = LanguageManager.CurrentLanguage;
            _attachedTranslator = GetComponent<TextTranslator>();
            _attachedTranslator.OnTextIsUpdated += OnAttachedTranslatorTextIsUpdated;
        }
        #endregion

        #region UTILS
        private void OnAttachedTranslatorTextIsUpdated(string text)
        {
            // Runs before the empty-text check so a language change clears stale clips even when
            // the new text is empty.
            HandleLastLanguage();

            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            UpdateAudioClips();
        }

        private void HandleLastLanguage()
        {
            if (LanguageManager.CurrentLanguage != _lastLanguage)
            {
                // Nulling both lists makes AreDifferentClips report a change after the reload and
                // leaves nothing from the old language to play.
                _lastClips = _audioClips = null;
            }

            _lastLanguage = LanguageManager.CurrentLanguage;
        }

        /// <summary>
        /// Sets IsPlaying for the whole sequence and raises OnClipsArePlayed only on natural
        /// completion; a Stop() resets the flag but skips the event.
        /// </summary>
        private IEnumerator PlaySoundCoroutine()
        {
            _isPlaying = true;

            // A local reference lets a LoadClips that finishes mid-playback replace _audioClips
            // without changing the list being walked; a null list plays nothing and completes at
            // once.
            List<AudioClip> clips = _audioClips;
            int clipsLength = clips?.Count ?? 0;

            for (int i = 0; i < clipsLength; i++)
            {
                // The check repeats for each clip. While audio is missing, no clip is sent to
                // SoundManager, yet the wait below still follows each clip's length.
                if (!ThereIsMissingAudio())
                {
                    SoundManager.Instance.PlayVoice(clips[i]);
                }

                yield return new WaitForSeconds(clips[i].length);
            }
            _playSoundCoroutine = null;

            _isPlaying = false;

            OnClipsArePlayed?.Invoke();
        }

        private void LoadClips()
        {
            _numbersLoadedCounter = 0;
            _areClipsLoaded = false;
            _lastClips = _audioClips;
            _clipsDuration = 0f;

            List<string> keysIds = GetKeyIdsInsideAttachedText();

            // The previous queue is told to stop, and the completion callback below reads only the
            // queue it captured.
            _lastLoadingQueue?.ForceStop();
            SoundAddressableLoader queueLoader = (_lastLoadingQueue = new SoundAddressableLoader());

            string langPrefix = LanguageManager.CurrentLanguagePrefix;

            for (int i = 0; i < keysIds.Count; i++)
            {
                string key = keysIds[i];
                if (!TextTranslator.IsKeyNumber(key))
                {
                    queueLoader.EnqueueLoadClip(langPrefix, key, _voiceType);
                }
                else
                {
                    if (DoesNumberSoundManagerExist(out var numberSoundManager))
                    {
                        List<string> audioValues = numberSoundManager.GetDecodedNumberAudioKeysFromNumberKey(keysIds[i]);
                        // A number key counts as one text key but loads several clips, so only the
                        // extras are counted: three audio keys add 2.
                        _numbersLoadedCounter += audioValues.Count - 1;

                        for (int j = 0; j < audioValues.Count; j++)
                        {
                            queueLoader.EnqueueLoadClip(langPrefix, audioValues[j], _voiceType);
                        }
                    }
                    else
                    {
                        throw new Exception($"There's no number sound manager for {LanguageManager.CurrentLanguage}");
                    }                   
                }
            }

            // When the queue finishes, its clips replace _audioClips and their lengths are summed
            // into ClipsDuration (clips of 1.2 and 0.8 seconds give 2.0) before OnClipsAreUpdated
            // fires.
            queueLoader.StartQueue(()=> 
            {
                _areClipsLoaded = true;
                _audioClips = queueLoader.LoadedClips;
                _clipsDuration = 0f;

                foreach (AudioClip clip in _audioClips)
                {
                    _clipsDuration += clip.length;
                }

                OnClipsAreUpdated?.Invoke();
            });
        }

        private bool DoesNumberSoundManagerExist(out NumberSoundManager numberSoundManager)
        {
            return _numberSoundManagers.TryGetValue(LanguageManager.CurrentLanguage, out numberSoundManager);
        }

        /// <summary>
        /// A composed text contributes only the keys found while decoding; a simple one puts its
        /// own id first, followed by those keys.
        /// </summary>
        private List<string> GetKeyIdsInsideAttachedText()
        {
            List<string> ids = new List<string>();

            if (!_attachedTranslator.IsComposedText)
            { 
                ids.Add(_attachedTranslator.Id);
            }

            ids.AddRange(_attachedTranslator.DecodedTextKeys);

            return ids;
        }
        #endregion

        public enum VoiceTypes
        {
            defaultVoice,
            tet,
            superTet,
            superMegaTet
        }
    }
}
