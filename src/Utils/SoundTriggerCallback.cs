/*
 * Hands one serialized clip to the shared SoundManager instance, so a scene event or another
 * script can play it as a sound effect, music or voice by calling the matching public method.
 */
using UnityEngine;

namespace Utils
{
    public class SoundTriggerCallback : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private AudioClip _audioClip;

        #endregion

        #region Getters & Setters

        public AudioClip AudioClip { get => _audioClip; set => _audioClip = value; }

        #endregion

        #region Methods

        public void PlaySoundEffect()
        {
            SoundManager.Instance.PlaySoundEffect(_audioClip);
        }

        public void PlayMusic()
        {
            SoundManager.Instance.PlayMusic(_audioClip);
        }

        public void PlayVoice()
        {
            SoundManager.Instance.PlayVoice(_audioClip);
        }

        #endregion
    }
}
