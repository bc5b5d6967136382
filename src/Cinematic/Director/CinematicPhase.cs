/*
 * Holds one step of a cinematic as data edited in the inspector, and runs it. Setup must be called
 * before Play, Finish or RebootState, because it builds the subphase lists they all use. It
 * creates six immediate subphases (background music, ambient music, timeline, character layers,
 * sound effect, object management) and one awaited dialog subphase. Play's coroutine waits the
 * pre-wait time, plays every immediate subphase in order, runs each awaited one to its end, waits
 * the post-wait time and launches the finish event. Finish stops that coroutine and finishes the
 * subphases that support it.
 */
namespace Cinematic.Director
{
    using System.Collections;
    using System.Collections.Generic;
    using Malee;
    using MyBox;
    using UnityEngine;

    [System.Serializable]
    public class CinematicPhase
    {
        [MyBox.Separator("Pre wait time", false)]
        [SerializeField] [PositiveValueOnly] private float _preWaitTimeInSeconds;

        [MyBox.Separator("Background Music", false)]
        [SerializeField] private YesNo _stopsBackgroundMusic;
        [SerializeField] private bool _backgroundMusic;
        [SerializeField] [ConditionalField(nameof(_backgroundMusic))] private AudioClip _backgroundMusicToPlay;
        [SerializeField] [ConditionalField(nameof(_backgroundMusic))] [Range(0f, 1f)] private float _backgroundMusicVolume = 1;
        /// <summary>
        /// Shown in the inspector only when the stop type is Yes_FadeOut, which is the only case
        /// that reads this value.
        /// </summary>
        [SerializeField] [ConditionalField(nameof(_stopsBackgroundMusic), false, YesNo.Yes_FadeOut)] private float _backgroundMusicFadeOutTime = 2;

        [MyBox.Separator("Ambiental Music", false)]
        [SerializeField] private YesNo _stopsAmbientalMusic;
        [SerializeField] private bool _ambientalMusic;
        [SerializeField] [ConditionalField(nameof(_ambientalMusic))] private AudioClip _ambientalMusicToPlay;
        [SerializeField] [ConditionalField(nameof(_ambientalMusic))] [Range(0f, 1f)] private float _ambientalMusicVolume = 1;
        [SerializeField] [ConditionalField(nameof(_stopsAmbientalMusic), false, YesNo.Yes_FadeOut)] private float _ambientalMusicFadeOutTime = 2;

        [MyBox.Separator("GameObject management (phase)", false)]
        [Reorderable(null, "GameObject to manage")]
        [SerializeField] private GameObjectList _gameObjectsToActivate;
        [Reorderable(null, "GameObject to manage")]
        [SerializeField] private GameObjectList _gameObjectsToDeactivate;

        [MyBox.Separator("Dialog", false)]
        [SerializeField] private bool _dialog;
        [SerializeField] [ConditionalField(nameof(_dialog))] private string _dialogIdToPlay;
        [SerializeField] [ConditionalField(nameof(_dialog))] private CharacterDirector _dialogCharacter;

        [MyBox.Separator("Sound Effects", false)]
        [SerializeField] private bool _soundEffect;
        [SerializeField] [ConditionalField(nameof(_soundEffect))] private AudioClip _soundEffectToPlay;
        [SerializeField] [ConditionalField(nameof(_soundEffect))] private float _soundEffectVolume = 1;

        [MyBox.Separator("Timeline", false)]
        [SerializeField] private bool _timeline;
        [SerializeField] [ConditionalField(nameof(_timeline))] private GameObject _timelineToActivate;

        [MyBox.Separator("Character Layers", false)]
        [Reorderable(null, "Character changing layer")]
        [SerializeField] private CharacterAndLayerList _characters;

        [MyBox.Separator("Post wait time", false)]
        [SerializeField] [PositiveValueOnly] private float _postWaitTimeInSeconds;
        [SerializeField] private CinematicEventLauncher.OnFinishEventType _event;

        /// <summary>
        /// Handle to the ExecutePhase coroutine, so Finish can cut a phase short, including its
        /// pre-wait and post-wait.
        /// </summary>
        private Coroutine _phaseProgressCoroutine;

        private MonoBehaviour _coroutineHolder;
        private CinematicEventLauncher _eventLauncher;
        private int _sequenceNumber;
        private int _phaseNumber;

        /// <summary>
        /// Subphases whose Play returns at once; they all run in the same frame.
        /// </summary>
        private List<ICinematicSubphase> _subphases;
        /// <summary>
        /// Subphases whose Play is a coroutine; ExecutePhase waits on each in turn.
        /// </summary>
        private List<IYieldableCinematicSubphase> _yieldableSubphases;
        private List<IFinishable> _finishables;
        /// <summary>
        /// Each awaited subphase coroutine that ExecutePhase starts is added here so RebootState
        /// can stop it.
        /// </summary>
        private List<Coroutine> _subphaseCoroutines;

        public List<IYieldableCinematicSubphase> YieldableSubphases => _yieldableSubphases;

        public void Setup(MonoBehaviour coroutineHolder, CinematicMusicController musicController, CinematicEventLauncher eventLauncher, int sequenceNumber, int phaseNumber)
        {
            _coroutineHolder = coroutineHolder;
            _eventLauncher = eventLauncher;
            _sequenceNumber = sequenceNumber;
            _phaseNumber = phaseNumber;

            // List order is play order: the music stop and start requests come before the
            // timeline, character, sound effect and object changes within the same frame.
            _subphases = new List<ICinematicSubphase>
            {
                new BackgroundMusicCinematicSubphase(
                    _stopsBackgroundMusic,
                    _backgroundMusic,
                    _backgroundMusicToPlay,
                    _backgroundMusicVolume,
                    _backgroundMusicFadeOutTime,
                    musicController,
                    coroutineHolder,
                    _sequenceNumber,
                    _phaseNumber),
                new AmbientalBaseMusicCinematicSubphase(
                    _stopsAmbientalMusic,
                    _ambientalMusic,
                    _ambientalMusicToPlay,
                    _ambientalMusicVolume,
                    _ambientalMusicFadeOutTime,
                    musicController,
                    coroutineHolder,
                    sequenceNumber, phaseNumber),
                new TimelineCinematicSubphase(
                    _timeline,
                    _timelineToActivate,
                    _sequenceNumber,
                    _phaseNumber),
                new CharacterLayerCinematicSubphase(
                    _characters,
                    _sequenceNumber,
                    _phaseNumber,
                    _coroutineHolder),
                new SoundEffectCinematicSubphase(
                    _soundEffect,
                    _soundEffectToPlay,
                    _soundEffectVolume,
                    musicController,
                    sequenceNumber,
                    phaseNumber),
                new GameObjectManagementSubphase(
                    _gameObjectsToActivate,
                    _gameObjectsToDeactivate,
                    sequenceNumber, phaseNumber),
            };

            // Awaited subphases run one after another in this order; this list holds only the
            // dialog subphase.
            _yieldableSubphases = new List<IYieldableCinematicSubphase>
            {
                new CharacterDialogCinematicSubphase(
                    _dialog,
                    _dialogIdToPlay,
                    _dialogCharacter,
                    musicController,
                    coroutineHolder,
                    _sequenceNumber,
                    _phaseNumber),
            };

            // Must run after both lists exist, since it scans them.
            FetchFinishables();
            _subphaseCoroutines = new List<Coroutine>();
        }

        public void Play()
        {
            _phaseProgressCoroutine = _coroutineHolder.StartCoroutine(ExecutePhase());
        }

        public void Finish()
        {
            // Null before the first Play, so finishing a phase that never played only runs the
            // finishables.
            if (_phaseProgressCoroutine != null)
            {
                _coroutineHolder.StopCoroutine(_phaseProgressCoroutine);
            }

            // Finishing does not stop awaited subphase coroutines; RebootState does that.
            foreach (var finishable in _finishables)
            {
                finishable?.Finish();
            }
        }

        public void RebootState()
        {
            foreach (var subphase in _subphases)
            {
                subphase?.RebootState();
            }

            foreach (var yieldSubphase in _yieldableSubphases)
            {
                yieldSubphase?.RebootState();
            }

            foreach (var coroutine in _subphaseCoroutines)
            {
                if (coroutine != null)
                {
                    _coroutineHolder.StopCoroutine(coroutine);
                }
            }
        }

        private IEnumerator ExecutePhase()
        {
            // A zero or negative wait is skipped, so the subphases run in the same frame as Play
            // instead of at least one frame later.
            if (_preWaitTimeInSeconds > 0)
            {
                yield return new WaitForSeconds(_preWaitTimeInSeconds);
            }

            foreach (var subphase in _subphases)
            {
                subphase?.Play();
            }

            // Each awaited subphase must complete before the next starts. For example, a 3 s
            // dialog line and a 1 s post-wait launch the event about 4 s after the pre-wait ends.
            foreach (var subphase in _yieldableSubphases)
            {
                if (subphase != null)
                {
                    var coroutine = _coroutineHolder.StartCoroutine(subphase.Play());
                    _subphaseCoroutines.Add(coroutine);
                    yield return coroutine;
                }
            }

            if (_postWaitTimeInSeconds > 0)
            {
                yield return new WaitForSeconds(_postWaitTimeInSeconds);
            }

            // Reached only if Finish has not stopped the coroutine, so the event fires at most
            // once per Play.
            _eventLauncher.LaunchEvent(_event);
        }

        private void FetchFinishables()
        {
            _finishables = new List<IFinishable>();

            foreach (var subphase in _subphases)
            {
                // Keeps only subphases that implement IFinishable; among the classes shown, these
                // are the character layer and object management subphases.
                if (subphase is IFinishable finishable)
                {
                    _finishables.Add(finishable);
                }
            }

            foreach (var yieldSubphase in _yieldableSubphases)
            {
                if (yieldSubphase is IFinishable finishable)
                {
                    _finishables.Add(finishable);
                }
            }
        }

        /// <summary>
        /// A concrete subclass of the generic reorderable array, so the field can be serialized and
        /// drawn as a reorderable list.
        /// </summary>
        [System.Serializable]
        public class CharacterAndLayerList : ReorderableArray<CinematicCharacterAndLayer> { }

        [System.Serializable]
        public class GameObjectList : ReorderableArray<GameObject> { }

        /// <summary>
        /// The three stop choices for a music channel, read by BaseMusicCinematicSubphase.Play.
        /// </summary>
        public enum YesNo
        {
            No,
            Yes,
            Yes_FadeOut
        }
    }
}
