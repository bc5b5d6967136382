/*
 * Loads translated audio clips through Addressables one at a time, in the order they were
 * enqueued. EnqueueLoadClip builds each path from a language prefix and the clip name looked up in
 * the translation dictionary, and StartQueue begins loading. Each completed load calls that clip's
 * callback, removes the clip from the queue, and starts the next load. When the queue is empty,
 * the end callback runs once. ForceStop empties the queue, and results from loads still in flight
 * are then ignored. LoadedClips keeps growing across runs, since nothing here removes clips from
 * it.
 */
using Core.TranslationModule.Components;
using Core.TranslationModule.Dictionaries;
using Core.TranslationModule.Entities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Core.TranslationModule
{
    public class SoundAddressableLoader
    {
        private class LoadClipData
        {
            public UnityAction<AudioClip> _callback;
            public string _audioPath = string.Empty;
        }
        
        public List<AudioClip> LoadedClips => _loadedClips;
        
        private Queue<LoadClipData> _loadQueue = new Queue<LoadClipData>();
        private List<AudioClip> _loadedClips = new List<AudioClip>();
        private UnityAction _onEndQueueCallback;
        private bool _isForceStop;
        
        public void EnqueueLoadClip(string languagePrefix, string keyId, SoundTranslator.VoiceTypes voiceType, UnityAction<AudioClip> callback = null)
        {
            // A missing key or an empty voice field yields an empty name, so the path equals the
            // prefix; such an item is warned about but still enqueued.
            var path = $"{languagePrefix}{GetAudioClipName(keyId, out bool _, voiceType)}";
            if (path == languagePrefix)
            {
                Debug.LogWarning("Trying to load empty path clip, audio key :" +keyId + " does not contain a valid audioName");
            }
            
            var loadClipData = new LoadClipData { _audioPath = path, _callback = callback };
            _loadQueue.Enqueue(loadClipData);
        }

        /// <summary>
        /// With an empty queue, the end callback runs at once, inside this call.
        /// </summary>
        public void StartQueue(UnityAction onEndQueueCallback)
        {
            _onEndQueueCallback = onEndQueueCallback;
            _isForceStop = false;
            
            ManageQueue();
        }

        public void ForceStop()
        {
            // In-flight completion handlers check this flag and drop their results; StartQueue
            // clears it again.
            _isForceStop = true;
            _onEndQueueCallback = null;
            _loadQueue.Clear();
        }
        
        private string GetAudioClipName(string textId, out bool found, SoundTranslator.VoiceTypes voiceType = SoundTranslator.VoiceTypes.defaultVoice)
        {
            var audioClipName = string.Empty;
            found = false;
            var textTranslatorEntity = new TextTranslatorEntity();
            if (TextTranslationDictionary.TextTranslations.TryGetValue(textId, out textTranslatorEntity))
            {
                found = true;
                switch (voiceType)
                {
                    case (SoundTranslator.VoiceTypes.defaultVoice):
                        audioClipName = textTranslatorEntity.audio;
                        break;
                    case SoundTranslator.VoiceTypes.tet:
                        audioClipName = textTranslatorEntity.audioTet;
                        break;
                    case SoundTranslator.VoiceTypes.superTet:
                        audioClipName = textTranslatorEntity.audioSuperTet;
                        break;
                    case SoundTranslator.VoiceTypes.superMegaTet:
                        audioClipName = textTranslatorEntity.audioSuperMegaTet;
                        break;
                    // Any voice type not listed above falls back to the default audio field.
                    default:
                        audioClipName = textTranslatorEntity.audio;
                        break;
                }
            }

            return audioClipName;
        }

        private void LoadClip(LoadClipData clipData)
        {
            // The queue head is only peeked, so the item stays in the queue while it loads; this
            // is how the completion handler can tell whether it is still the current item.
            AsyncOperationHandle<AudioClip> loading = Addressables.LoadAssetAsync<AudioClip>(clipData._audioPath);
            loading.Completed += (handler) =>
            {
                // A result counts only if no stop has happened and this exact object is still at
                // the head. The comparison is by reference, so a load started before ForceStop and
                // a new StartQueue is ignored, even for the same path, and its callback is never
                // invoked.
                if (!_isForceStop && _loadQueue.Count > 0 && _loadQueue.Peek() == clipData)
                {
                    if (handler.Status == AsyncOperationStatus.Succeeded)
                    {
                        // A null result is not stored, but the callback still receives it; a
                        // failed load also passes null, so callers must handle a missing clip.
                        if (handler.Result != null)
                            _loadedClips.Add(handler.Result);

                        clipData._callback?.Invoke(handler.Result);
                    }
                    else
                    {
                        clipData._callback?.Invoke(null);
                    }
                
                    // The item is dequeued after its callback returns, so a callback that enqueues
                    // more clips adds them behind the items already waiting.
                    _loadQueue.Dequeue();
                    ManageQueue();
                }
            };
        }

        private void ManageQueue()
        {
            if (_loadQueue.Count > 0)
            {
                var clipData = _loadQueue.Peek();
                LoadClip(clipData);
            }
            else
            {
                EndQueue();
            }
        }

        private void EndQueue()
        {
            // The callback is cleared before it is invoked, so a second end of the queue without a
            // new StartQueue does nothing.
            var callback = _onEndQueueCallback;
            _onEndQueueCallback = null;
            callback?.Invoke();
        }

    }
}
