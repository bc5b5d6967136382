/*
 * Forwards audio requests to the SoundManager singleton: playing effect, music or voice clips,
 * toggling a channel's mute state and stopping voices. It keeps no state of its own.
 */
using Definitions;
using UnityEngine;

namespace Core.UI.Components
{
    public class ButtonSoundPlayerComponent : UIComponent
    {
        public void PlaySoundEffect(AudioClip clip)
        {
            SoundManager.Instance.PlaySoundEffect(clip);
        }

        public void PlayMusic(AudioClip clip)
        {
            SoundManager.Instance.PlayMusic(clip);
        }

        public void PlayVoice(AudioClip clip)
        {
            SoundManager.Instance.PlayVoice(clip);
        }
        
        public void ChangeMuteAudioChannelState(int channel)
        {
            // The int is cast directly to SoundManager.AudioChannel, so it must match one of that
            // enum's underlying values; an out-of-range int still casts without error.
            var audioChannel = (SoundManager.AudioChannel) channel;
            SoundManager.Instance.AudioChannelMuteState(audioChannel);
        }
        
        public void StopVoices()
        {
            SoundManager.Instance.StopVoice();
        }
    }
}
