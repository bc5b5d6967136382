/*
 * Turns one music channel's settings for a phase into a single immediate action. It can first stop
 * the channel's current music, either at once or with a timed fade, and then start a new clip at a
 * set volume. The abstract base holds all the logic. The two subclasses only choose the channel,
 * Background or Ambiental, through SubphaseMusicType, and every controller call passes that
 * channel along. CinematicPhase builds one of each per phase and calls Play once the phase's
 * pre-wait ends; the sequence and phase numbers only label error logs.
 */
namespace Cinematic.Director
{
    using UnityEngine;

    public abstract class BaseMusicCinematicSubphase : ICinematicSubphase
    {
        /// <summary>
        /// Chooses the stop step in Play. No leaves the current music alone, Yes stops it at once,
        /// and Yes_FadeOut fades it over _backgroundMusicFadeOutTime seconds.
        /// </summary>
        private CinematicPhase.YesNo _stopMusicType;
        private bool _shouldPlayMusic;
        private AudioClip _backgroundMusic;
        private float _backgroundMusicVolume;

        private float _backgroundMusicFadeOutTime;

        private CinematicMusicController _musicController;
        /// <summary>
        /// The fade-out coroutine is started on this component, so the fade lasts only as long as
        /// this holder keeps running coroutines.
        /// </summary>
        private MonoBehaviour _coroutineHolder;

        private int _sequenceNumber;
        private int _phaseNumber;

        /// <summary>
        /// Supplied by each subclass; decides which music channel both the stop step and the play
        /// step act on.
        /// </summary>
        protected abstract SoundManager.MusicTypes SubphaseMusicType { get; }

        public BaseMusicCinematicSubphase(
            CinematicPhase.YesNo stopBackgroundMusicType,
            bool backgroundMusic,
            AudioClip backgroundMusicToPlay,
            float backgroundMusicVolume,
            float backgroundMusicFadeOutTime,
            CinematicMusicController musicController,
            MonoBehaviour coroutineHolder,
            int sequenceNumber,
            int phaseNumber)
        {
            _stopMusicType = stopBackgroundMusicType;
            _shouldPlayMusic = backgroundMusic;
            _backgroundMusic = backgroundMusicToPlay;
            _backgroundMusicVolume = backgroundMusicVolume;
            _backgroundMusicFadeOutTime = backgroundMusicFadeOutTime;

            _musicController = musicController;
            _coroutineHolder = coroutineHolder;

            _sequenceNumber = sequenceNumber;
            _phaseNumber = phaseNumber;
        }

        /// <summary>
        /// Stopping comes before playing, so one call can replace a channel's music. With
        /// Yes_FadeOut the fade is only started here and keeps running over later frames, while the
        /// play request for the new clip is issued in this same call.
        /// </summary>
        public void Play()
        {
            switch (_stopMusicType)
            {
                case CinematicPhase.YesNo.No:
                    break;
                case CinematicPhase.YesNo.Yes:
                    _musicController.StopMusic(SubphaseMusicType);
                    break;
                case CinematicPhase.YesNo.Yes_FadeOut:
                    _coroutineHolder.StartCoroutine(_musicController.StopMusicWithFadeOut(SubphaseMusicType, _backgroundMusicFadeOutTime));
                    break;
            }

            if (_shouldPlayMusic)
            {
                // An enabled flag with no clip is logged and nothing is played, but the stop step
                // above has already run by then.
                if (_backgroundMusic == null)
                {
                    LogToolMisuse();
                }
                else
                {
                    _musicController.PlayMusic(_backgroundMusic, SubphaseMusicType, _backgroundMusicVolume);
                }
            }
        }

        /// <summary>
        /// Nothing to restore: Play only sends requests to the controller and keeps no state of its
        /// own.
        /// </summary>
        public void RebootState()
        {
        }

        private void LogToolMisuse()
        {
            // Prefixes the message so the failing entry can be located, e.g. "Sequence: 1, Phase:
            // 3 -> audio clip cannot be null."
            var sequenceInfo = $"Sequence: {_sequenceNumber}, Phase: {_phaseNumber} -> ";
            string errorString = "";
            errorString += "audio clip cannot be null.";
            Debug.LogError($"{sequenceInfo}{errorString}");
        }
    }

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

        /// <summary>
        /// Routes every stop and play request of this subphase to the ambient channel.
        /// </summary>
        protected override SoundManager.MusicTypes SubphaseMusicType => SoundManager.MusicTypes.Ambiental;
    }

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

        /// <summary>
        /// Routes every stop and play request of this subphase to the background channel.
        /// </summary>
        protected override SoundManager.MusicTypes SubphaseMusicType => SoundManager.MusicTypes.Background;
    }
}
