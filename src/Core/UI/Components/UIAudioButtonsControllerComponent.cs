/*
 * Mirrors the SoundManager mute flags onto two sliders, setting each one to 0 when its channel is
 * muted and to 1 otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.UI.Components
{
    public class UIAudioButtonsControllerComponent : UIComponent
    {
        [SerializeField]
        Slider _soundsSldier;
        [SerializeField]
        Slider _musicSlider;

        public void CheckAudioButtonState()
        {
            if (SoundManager.Instance.SoundsMuted)
                _soundsSldier.value = 0;
            else
                _soundsSldier.value = 1;

            if (SoundManager.Instance.MusicMuted)
                _musicSlider.value = 0;
            else
                _musicSlider.value = 1;
        }
        
        /// <summary>
        /// Re-syncs on every enable, so mute changes made while this object was inactive show up.
        /// </summary>
        void OnEnable()
        {
            CheckAudioButtonState();
        }
    }
}
