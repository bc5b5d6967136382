/*
 * Defines cinematic subphases that each expose Play and RebootState. Music subphases first settle
 * the music already running under their MusicTypes key on the shared CinematicMusicController:
 * they leave it, stop it, or fade it out on a coroutine. Only then do they start their own clip.
 * Sound effect and timeline subphases play a clip or activate a timeline object. RebootState
 * undoes what Play started: it stops the fade coroutine, the sound effect or the timeline object.
 * Every subphase logs an error naming its sequence and phase when it is enabled but its reference
 * is missing.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Cinematic.Director
{
    /// <summary>
    /// Forces subphase state rebooting on cinematic pause or stop.
    /// </summary>
    public interface IRebootable
    {
        void RebootState();
    }

    /// <summary>
    /// Adds no members of its own, so any subphase can be started through Play and reset through
    /// RebootState by one caller.
    /// </summary>
    public interface ICinematicSubphase : IPlayable, IRebootable
    {

    }

    /// <summary>
    /// Handles music state.
    /// <para> Should play new Music, current -> Music; </para>
    /// <para> should stop current music to play a new Music, current -> stop -> Music; </para>
    /// <para> Should keep current music until it's faded-out, current (fade-out) -> Music. </para>
    /// </summary>
    public abstract class BaseMusicCinematicSubphase : ICinematicSubphase
    {
        /// <summary>
        /// Selects which branch Play takes for the music already playing under SubphaseMusicType
        /// before the new clip is considered.
        /// </summary>
        private CinematicPhase.YesNo _stopMusicType;
        /// <summary>
        /// New music starts only when this is true and _MusicToPlay is non-null; true with a null
        /// clip logs an error instead, and false does nothing.
        /// </summary>
        private bool _shouldPlayMusic;
        private AudioClip _MusicToPlay;
        private float _MusicVolume;
        /// <summary>
        /// Fade length in seconds, used as the divisor of elapsed time. With zero, 0/0 gives NaN,
        /// the loop condition is false, and the music stops at once without fading.
        /// </summary>
        private float _MusicFadeOutTime;
        private CinematicMusicController _musicController;
        /// <summary>
        /// Hosts the fade-out coroutine, so RebootState must stop the coroutine on this same
        /// object.
        /// </summary>
        private MonoBehaviour _coroutineHolder;

        /// <summary>
        /// Sequence and phase numbers are used only to locate the subphase in error messages.
        /// </summary>
        private int _sequenceNumber;
        private int _phaseNumber;

        /// <summary>
        /// Handle of the fade started by Play, kept for RebootState; it is not cleared when the
        /// fade ends.
        /// </summary>
        private Coroutine _fadeOutCoroutine;

        /// <summary>
        /// Key the controller uses to tell music tracks apart; each subclass fixes one, and every
        /// stop, play and volume call here uses it.
        /// </summary>
        protected abstract SoundManager.MusicTypes SubphaseMusicType { get; }

        protected BaseMusicCinematicSubphase(CinematicPhase.YesNo stopMusicType, bool Music, AudioClip MusicToPlay, float MusicVolume, float MusicFadeOutTime, CinematicMusicController musicController, MonoBehaviour coroutineHolder, int sequenceNumber, int phaseNumber)
        {
            _stopMusicType = stopMusicType;
            _shouldPlayMusic = Music;
            _MusicToPlay = MusicToPlay;
            _MusicVolume = MusicVolume;
            _MusicFadeOutTime = MusicFadeOutTime;
            _musicController = musicController;
            _coroutineHolder = coroutineHolder;
            _sequenceNumber = sequenceNumber;
            _phaseNumber = phaseNumber;
        }

        public void Play()
        {
            // Kept as a delegate so the fade-out branch can defer starting the new music until its
            // coroutine ends; the other branches invoke it immediately.
            Action playMusic = PlayNewMusic;

            switch (_stopMusicType)
            {
                case CinematicPhase.YesNo.No:
                    playMusic?.Invoke();
                    break;
                case CinematicPhase.YesNo.Yes:
                    // Yes stops the current track at once, so the new clip never overlaps it.
                    _musicController.StopMusic(SubphaseMusicType);
                    playMusic?.Invoke();
                    break;
                case CinematicPhase.YesNo.Yes_FadeOut:
                    // Play returns before the fade ends; the new music starts frames later, when
                    // FadeOutMusic reaches its callback.
                    _fadeOutCoroutine = _coroutineHolder.StartCoroutine(FadeOutMusic(playMusic));
                    break;
                default:
                    Debug.LogError($"Unexpected  music stop type: {_stopMusicType.ToString()}");
                    break;
            }
        }

        private void PlayNewMusic()
        {
            // Three outcomes: the clip plays; it is enabled but missing, which logs an error; or
            // it is disabled, which does nothing.
            if (_shouldPlayMusic && _MusicToPlay != null)
            {
                PlayMusic();
            }
            else if (_shouldPlayMusic)
            {
                LogToolMisuse();
            }
        }

        private void PlayMusic()
        {
            _musicController.PlayMusic(_MusicToPlay, SubphaseMusicType, _MusicVolume);
        }

        /// <summary>
        /// _musicController.SetMusicVolume() changes the music volume by key MusicTypes, so duplicated phases disabling music might trick (unintentionally).
        /// </summary>
        private IEnumerator FadeOutMusic(Action playMusicCallback)
        {
            var elapsedTime = 0f;
            var fraction = elapsedTime / _MusicFadeOutTime;
            // The starting volume is read once, so the fade is linear from that level to zero.
            // Example: a 2 s fade from 0.8 is at 0.4 after 1 s.
            var startingVolume = _musicController.GetMusicVolume(SubphaseMusicType);

            while (fraction < 1f)
            {
                // Yielding first means the first volume change happens on the next frame. Each
                // volume set uses the fraction from the previous frame, so the last value set is
                // still above zero, and StopMusic is what ends the sound.
                yield return null;
                _musicController.SetMusicVolume(Mathf.Lerp(startingVolume, 0f, fraction), SubphaseMusicType);
                elapsedTime += Time.deltaTime;
                fraction = elapsedTime / _MusicFadeOutTime;
            }

            // The old track is stopped before the callback, so the new clip starts after the stop.
            _musicController.StopMusic(SubphaseMusicType);
            playMusicCallback?.Invoke();
        }

        public void RebootState()
        {
            // Only an in-progress fade is halted. Music already stopped or started by Play stays
            // as it is, and the volume stays at whatever level the fade had reached.
            if (_fadeOutCoroutine != null)
            {
                _coroutineHolder.StopCoroutine(_fadeOutCoroutine);
            }
        }

        private void LogToolMisuse()
        {
            string description = $"Sequence: {_sequenceNumber}, Phase: {_phaseNumber} -> Music subphase bool enabled but nothing is referenced.";
            Debug.LogError(description);
        }
    }

    /// <summary>
    /// Passes every argument through unchanged and differs from the base only in using the
    /// Ambiental key.
    /// </summary>
    public class AmbientalBaseMusicCinematicSubphase : BaseMusicCinematicSubphase
    {
        public AmbientalBaseMusicCinematicSubphase(
            CinematicPhase.YesNo stopBackgroundMusicType,
            bool backgroundMusic,
            AudioClip backgroundMusicToPlay,
            float backgroundMusicVolume,
            float backgroundMusicFadeOutTime,
            CinematicMusicController musicController,
            MonoBehaviour coroutineHolder,
            int sequenceNumber,
            int phaseNumber) : base(
                stopBackgroundMusicType,
                backgroundMusic,
                backgroundMusicToPlay,
                backgroundMusicVolume,
                backgroundMusicFadeOutTime,
                musicController,
                coroutineHolder,
                sequenceNumber,
                phaseNumber)
        { }

        protected override SoundManager.MusicTypes SubphaseMusicType => SoundManager.MusicTypes.Ambiental;
    }

    /// <summary>
    /// Same as the ambient subclass, but the track is keyed as Background.
    /// </summary>
    public class BackgroundMusicCinematicSubphase : BaseMusicCinematicSubphase
    {
        public BackgroundMusicCinematicSubphase(
            CinematicPhase.YesNo stopBackgroundMusicType,
            bool backgroundMusic,
            AudioClip backgroundMusicToPlay,
            float backgroundMusicVolume,
            float backgroundMusicFadeOutTime,
            CinematicMusicController musicController,
            MonoBehaviour coroutineHolder,
            int sequenceNumber,
            int phaseNumber) : base(
                stopBackgroundMusicType,
                backgroundMusic,
                backgroundMusicToPlay,
                backgroundMusicVolume,
                backgroundMusicFadeOutTime,
                musicController,
                coroutineHolder,
                sequenceNumber,
                phaseNumber)
        { }

        protected override SoundManager.MusicTypes SubphaseMusicType => SoundManager.MusicTypes.Background;
    }

    /// <summary>
    /// Plays one sound effect through the controller. Unlike the music subphases, it has no stop or
    /// fade option for sound that is already playing.
    /// </summary>
    public class SoundEffectCinematicSubphase : ICinematicSubphase
    {
        private bool _shouldPlaySoundEffect;
        private AudioClip _soundEffectToPlay;
        private float _soundEffectVolume;
        private CinematicMusicController _musicController;

        private int _sequenceNumber;
        private int _phaseNumber;

        public SoundEffectCinematicSubphase(bool shouldPlaySoundEffect, AudioClip soundEffectToPlay, float soundEffectVolume, CinematicMusicController musicController, int sequenceNumber, int phaseNumber)
        {
            _shouldPlaySoundEffect = shouldPlaySoundEffect;
            _soundEffectToPlay = soundEffectToPlay;
            _soundEffectVolume = soundEffectVolume;
            _musicController = musicController;
            _sequenceNumber = sequenceNumber;
            _phaseNumber = phaseNumber;
        }

        public void Play()
        {
            if (_shouldPlaySoundEffect && _soundEffectToPlay != null)
            {
                _musicController.PlaySoundEffect(_soundEffectToPlay, _soundEffectVolume);
            }
            else if (_shouldPlaySoundEffect)
            {
                LogToolMisuse();
            }
        }

        public void RebootState()
        {
            // Stops the controller's sound effect only when this subphase would have played one;
            // the parameterless StopSoundEffect call gives no clip to stop.
            if (_shouldPlaySoundEffect && _soundEffectToPlay != null)
            {
                _musicController.StopSoundEffect();
            }
        }

        private void LogToolMisuse()
        {
            // Reached only when the effect is enabled and the clip is null, so the null message is
            // always appended.
            string description = $"Sequence: {_sequenceNumber}, Phase: {_phaseNumber} -> ";
            string errorSummary = "";
            if (_soundEffectToPlay == null)
            {
                errorSummary += "Sound effect is null. ";
            }

            Debug.LogError($"{description}Character dialog subphase error(s): {errorSummary}");
        }
    }

    /// <summary>
    /// Starts a timeline by activating a GameObject that must hold a PlayableDirector, and stops it
    /// by deactivating that object.
    /// </summary>
    public class TimelineCinematicSubphase : ICinematicSubphase
    {
        private bool _isTimelineEnabled;
        private GameObject _timelineToActivate;
        private UnityEngine.Playables.PlayableDirector _playableDirector;

        private int _sequenceNumber;
        private int _phaseNumber;

        public TimelineCinematicSubphase(bool timeline, GameObject timelineToActivate, int sequenceNumber, int phaseNumber)
        {
            _isTimelineEnabled = timeline;
            _timelineToActivate = timelineToActivate;

            if (_timelineToActivate != null)
            {
                // The director is looked up once here, so a director added to the object later is
                // never seen.
                _playableDirector = _timelineToActivate.GetComponent<UnityEngine.Playables.PlayableDirector>();
            }

            _sequenceNumber = sequenceNumber;
            _phaseNumber = phaseNumber;
        }

        /// <summary>
        /// Sets current playable 'time' to 0 to play it from start, 
        /// but if its frame rate changes after phases are loaded, the timeline can't start from the start.
        /// </summary>
        public void Play()
        {
            if (_isTimelineEnabled && _timelineToActivate != null && _playableDirector != null)
            {
                // Activating the object is the only start signal; no Play call is made on the
                // director itself.
                _playableDirector.time = 0d;
                _timelineToActivate.SetActive(true);
            }
            else if (_isTimelineEnabled)
            {
                LogToolMisuse();
            }
        }

        public void RebootState()
        {
            // Deactivation does not need the director, so an object without one is still hidden on
            // reboot.
            if (_isTimelineEnabled && _timelineToActivate != null)
            {
                _timelineToActivate?.SetActive(false); // Suppressed error null ref warning: _isTimelineEnabled && _timelineToActivate != null already check !null
            }
        }

        private void LogToolMisuse()
        {
            string description = $"Sequence: {_sequenceNumber}, Phase: {_phaseNumber} -> ";
            string errorSummary = "";
            // Null object and missing director are exclusive cases; the second reports the
            // object's name so it can be found in the scene.
            if (_timelineToActivate == null)
            {
                errorSummary += "Null reference. ";
            }
            else if (_playableDirector == null)
            {
                errorSummary += $"Referenced object is not a Timeline. Reference name: {_timelineToActivate.name}";
            }

            Debug.LogError($"{description}Timeline subphase bool error(s). {errorSummary}");
        }
    }
}
