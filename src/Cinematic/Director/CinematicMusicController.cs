/*
 * Plain class that wraps audio for a cinematic. Voice lines go through the SoundTranslator given
 * at construction. Music, sound effects, volumes, pause and resume go to the SoundManager
 * singleton. LoadClipId is a coroutine that sets the translator's text id and yields each frame
 * until the clips are loaded. Play then starts them and returns their duration, so callers load,
 * wait, and then play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.TranslationModule;
using Core.TranslationModule.Components;

namespace Cinematic.Director
{
    public class CinematicMusicController
    {
        private SoundTranslator _soundTranslator;

        public void SetMusicVolume(float volume, SoundManager.MusicTypes musicType)
        {
            switch (musicType)
            {
                case SoundManager.MusicTypes.Background:
                    SoundManager.Instance.BackgroundMusicChannelVolume = volume;
                    break;
                case SoundManager.MusicTypes.Ambiental:
                    SoundManager.Instance.AmbientalMusicChannelVolume = volume;
                    break;
                default:
                    UnityEngine.Debug.LogError("Unknown music type");
                    break;
            }
        }

        public float GetMusicVolume(SoundManager.MusicTypes musicType) 
        {
            // An unknown music type logs an error and reads as 0; SetMusicVolume likewise changes
            // nothing for it.
            float value = 0;

            switch (musicType)
            {
                case SoundManager.MusicTypes.Background:
                    value = SoundManager.Instance.BackgroundMusicChannelVolume;
                    break;
                case SoundManager.MusicTypes.Ambiental:
                    value = SoundManager.Instance.AmbientalMusicChannelVolume;
                    break;
                default:
                    UnityEngine.Debug.LogError("Unknown music type");
                    break;
            }

            return value;
        }

        public CinematicMusicController(SoundTranslator soundTranslator)
        {
            _soundTranslator = soundTranslator;
        }

        public IEnumerator LoadClipId(string textId) 
        {
            _soundTranslator.TargetTextTranslator.SetImmediate(textId, null);
            // Checks once per frame. If the clips never load, the coroutine never ends.
            while (!_soundTranslator.AreClipsLoaded)
            {
                yield return null;
            }
        }

        public float Play()
        {
            _soundTranslator.Play();
            // The duration is read right after starting, so the caller can wait that long for the
            // voice line to finish.
            return _soundTranslator.ClipsDuration;
        }

        public void StopVoice() 
        {
            SoundManager.Instance.StopVoice();
        }

        public void PlayMusic(AudioClip audioClip, SoundManager.MusicTypes musicType, float volume = 1)
        {
            SoundManager.Instance.PlayMusic(audioClip, true, volume, true, false, musicType);
        }

        public void StopMusic(SoundManager.MusicTypes musicType)
        {
            SoundManager.Instance.StopMusic(musicType);
        }

        public void PlaySoundEffect(AudioClip audioClip, float volume)
        {
            SoundManager.Instance.PlaySoundEffect(audioClip, volume, true);
        }

        public void StopSoundEffect()
        {
            SoundManager.Instance.StopSoundEffects();
        }

        public void Resume()
        {
            SoundManager.Instance.Resume();
        }

        public void Pause()
        {
            // CinematicDirector pairs this with setting the time scale to 0, and Resume with
            // setting it back to 1.
            SoundManager.Instance.Pause();
        }
    }
}
