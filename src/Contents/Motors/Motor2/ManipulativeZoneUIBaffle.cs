/*
 * Shows a translated help baffle and then, in a coroutine, plays its voice clips and hides the
 * baffle again. SetHelpText sets the baffle type, makes it visible and sets its text at once, then
 * restarts the voice coroutine.
 */
using Core.UI.Others;
using System.Collections;
using UnityEngine;

namespace Contents.Motors.Motor2
{
    public class ManipulativeZoneUIBaffle : MonoBehaviour
    {
        // Attributes
        [SerializeField] private UIBaffle _uiBaffleScript;
        private Coroutine _voiceCoroutine;

        // Public methods
        public void SetHelpText(string textId, string[] parameters, UIBaffle.BaffleType baffleType, float waitTime = 0)
        {
            _uiBaffleScript.CurrentType = baffleType;
            _uiBaffleScript.ManageVisibility(true);
            _uiBaffleScript.SetTextTranslatorImmediate(textId, parameters);
            // Each call stops the earlier coroutine, if any, so it cannot hide the newer baffle.
            if (_voiceCoroutine != null)
            {
                StopCoroutine(_voiceCoroutine);
            }
            _voiceCoroutine = StartCoroutine(StartVoice(waitTime));
        }

        // Private methods

        private IEnumerator StartVoice(float waitTime = 0)
        {
            // Polls once per frame until the clips are loaded, so ClipsDuration is read only after
            // loading.
            while (!_uiBaffleScript.TargetSoundTranslator.AreClipsLoaded)
            {
                yield return null;
            }

            float speakDuration = _uiBaffleScript.TargetSoundTranslator.ClipsDuration;
            if (MustBePlayed(speakDuration))
            {
                _uiBaffleScript.TargetSoundTranslator.Play();
            }

            // This wait happens even when no sound played: with a duration of 0 and a waitTime of
            // 2, the baffle hides after 2 seconds.
            yield return new WaitForSeconds(speakDuration + waitTime);
            _uiBaffleScript.ManageVisibility(false);
        }

        private bool MustBePlayed(float speakDuration)
        {
            // Playback needs a positive duration and no missing audio.
            return speakDuration > 0 && !_uiBaffleScript.TargetSoundTranslator.ThereIsMissingAudio();
        }
    }
}
