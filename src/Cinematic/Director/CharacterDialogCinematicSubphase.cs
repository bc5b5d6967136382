/*
 * Plays one voice line for a phase and waits for it to end, marking the speaking character's face
 * as talking for the length of the clip. Play is a coroutine that CinematicPhase runs and waits
 * on, so the phase's post-wait and finish event come only after the line. RebootState undoes a
 * line that was cut short: it stops the voice, cancels the pending stop-talking timer and clears
 * the speaking flag.
 */
namespace Cinematic.Director
{
    using System;
    using System.Collections;
    using UnityEngine;

    public class CharacterDialogCinematicSubphase : IYieldableCinematicSubphase, IYieldPlayable, IRebootable
    {
        /// <summary>
        /// Extra pause after the clip before Play completes; at zero the wait equals the clip
        /// length exactly.
        /// </summary>
        private const float POST_DIALOG_WAIT_TIME_IN_SECONDS = 0;

        private bool _shouldPlayDialog;
        private string _dialogIdToPlay;
        private CharacterDirector _dialogCharacter;
        private CinematicMusicController _musicController;

        private MonoBehaviour _coroutineHolder;

        private int _sequenceNumber;
        private int _phaseNumber;

        /// <summary>
        /// Handle to the timer started in Play, kept so RebootState can cancel it before it fires.
        /// </summary>
        private Coroutine _stopTalkingCoroutine;

        public CharacterDialogCinematicSubphase(
            bool dialog,
            string dialogIdToPlay,
            CharacterDirector dialogCharacter,
            CinematicMusicController musicController,
            MonoBehaviour coroutineHolder,
            int sequenceNumber,
            int phaseNumber)
        {
            _shouldPlayDialog = dialog;
            _dialogIdToPlay = dialogIdToPlay;
            _dialogCharacter = dialogCharacter;
            _musicController = musicController;
            _coroutineHolder = coroutineHolder;

            _sequenceNumber = sequenceNumber;
            _phaseNumber = phaseNumber;
        }

        public IEnumerator Play()
        {
            // A missing character only skips the face flag; the clip still plays. An enabled
            // dialog with a null or empty id goes to the error branch instead.
            if (_shouldPlayDialog && !String.IsNullOrEmpty(_dialogIdToPlay))
            {
                if (_dialogCharacter != null)
                {
                    _dialogCharacter.CharacterFaceDirector.IsSpeaking = true;
                }

                // The clip must finish loading before it can be started and report its length, so
                // Play waits on the load coroutine.
                yield return _coroutineHolder.StartCoroutine(_musicController.LoadClipId(_dialogIdToPlay));
                var clipLength = _musicController.Play();

                // The timer runs on the holder, apart from this coroutine. For a 3.5 s clip, both
                // the speaking flag clears and Play completes after 3.5 s.
                _stopTalkingCoroutine = _coroutineHolder.StartCoroutine(StopTalkingInSeconds(clipLength));

                yield return new WaitForSeconds(clipLength + POST_DIALOG_WAIT_TIME_IN_SECONDS);
            }
            else if (_shouldPlayDialog)
            {
                LogToolMisuse();
            }
        }

        public void RebootState()
        {
            // Same condition as in Play, so a phase that never started a line stops nothing.
            if (_shouldPlayDialog && !String.IsNullOrEmpty(_dialogIdToPlay))
            {
                _musicController.StopVoice();
                if (_stopTalkingCoroutine != null)
                {
                    _coroutineHolder.StopCoroutine(_stopTalkingCoroutine);
                }
                if (_dialogCharacter != null)
                {
                    _dialogCharacter.CharacterFaceDirector.IsSpeaking = false;
                }
            }
        }

        private IEnumerator StopTalkingInSeconds(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            if (_dialogCharacter != null)
            {
                _dialogCharacter.CharacterFaceDirector.IsSpeaking = false;
            }
        }

        private void LogToolMisuse()
        {
            var sequenceInfo = $"Sequence: {_sequenceNumber}, Phase: {_phaseNumber} -> ";

            string errorString = "";
            // Each failing check adds its own text, so one message can report several problems.
            if(_dialogCharacter == null)
            {
                errorString += "Character director reference is null. ";
            }
            if(String.IsNullOrEmpty(_dialogIdToPlay))
            {
                errorString += "Dialog id is null. ";
            }
            Debug.LogError($"{sequenceInfo}Character dialog subphase error(s): {errorString}");
        }
    }
}
