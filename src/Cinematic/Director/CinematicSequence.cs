/*
 * Runs an ordered list of phases as one cinematic sequence, together with the music and objects
 * that span all of it. Setup must run first; it hands every phase its holder, controller, launcher
 * and numbers. Play sets the initial background and ambient music, activates the objects shown for
 * the whole sequence, deactivates the objects hidden at its start, and starts the first phase.
 * Each NextPhaseEvent raised through EventManager then finishes the current phase and starts the
 * next. Finish unsubscribes, hides the sequence's objects, finishes every phase and reboots the
 * phases that carry a dialog subphase.
 */
namespace Cinematic.Director
{
    using Cinematic.Director.Events;
    using Core.EventManager;
    using Malee;
    using MyBox;
    using UnityEngine;
    using UnityEngine.Serialization;

    [System.Serializable]
    public class CinematicSequence
    {
        [MyBox.Separator("Background Music", false)]
        [SerializeField] private bool _initialBackgroundMusic;
        [SerializeField] [ConditionalField(nameof(_initialBackgroundMusic))] private AudioClip _initialBackgroundMusicToPlay;
        [SerializeField] [ConditionalField(nameof(_initialBackgroundMusic))] [Range(0f, 1f)] private float _initialBackgroundMusicVolume = 1;

        [MyBox.Separator("Ambiental Music", false)]
        [SerializeField] private bool _initialAmbientalMusic;
        [SerializeField] [ConditionalField(nameof(_initialAmbientalMusic))] private AudioClip _initialAmbientalMusicToPlay;
        [SerializeField] [ConditionalField(nameof(_initialAmbientalMusic))] [Range(0f, 1f)] private float _initialAmbientalMusicVolume = 1;

        [MyBox.Separator("Sequences and Compositions", false)]
        [Reorderable(null, "Composition/Sequence GO")]
        [SerializeField] [FormerlySerializedAs("_gameObjectsToActivate")] private GameObjectList _objectsToActivateDuringThisSequence;
        [Reorderable(null, "Deactivate at Sequence start")]
        [SerializeField] private GameObjectList _objectsToDeactivateAtThisSequenceStart;

        [MyBox.Separator("Phases", false)]
        [Reorderable(null, "Phase")]
        [SerializeField] private CinematicPhaseList _phases;

        /// <summary>
        /// Index of the running phase: -1 before the first phase and equal to the phase count after
        /// the last.
        /// </summary>
        private int _currentPhaseIndex;
        private CinematicMusicController _musicController;
        private int _sequenceNumber;

        /// <summary>
        /// Null outside 0..Count-1, so NextPhase can call Finish and Play on it without its own
        /// range checks.
        /// </summary>
        private CinematicPhase CurrentPhase =>
            (_currentPhaseIndex >= 0 && _currentPhaseIndex < _phases.Count)
                ? _phases[_currentPhaseIndex]
                : null;

        public int CurrentPhaseIndex => _currentPhaseIndex;

        public void Setup(MonoBehaviour coroutineHolder, CinematicMusicController musicController, CinematicEventLauncher eventLauncher, int sequenceNumber)
        {
            _musicController = musicController;
            _sequenceNumber = sequenceNumber;

            for (int i = 0; i < _phases.Count; i++)
            {
                // The loop index becomes the phase number in that phase's error logs, so phases
                // are numbered from 0.
                _phases[i].Setup(coroutineHolder, musicController, eventLauncher, _sequenceNumber, i);
            }

            // Hidden at setup so these objects appear only while this sequence plays.
            foreach (var go in _objectsToActivateDuringThisSequence)
            {
                go.SetActive(false);
            }
        }

        public void Play()
        {
            // Subscribing here and unsubscribing in Finish means the sequence reacts to
            // NextPhaseEvent only between those calls.
            EventManager.AddListener<NextPhaseEvent>(HandleNextPhaseEvent);
            ManageInitialMusic(_initialBackgroundMusic, _initialBackgroundMusicToPlay, _initialBackgroundMusicVolume, SoundManager.MusicTypes.Background);
            ManageInitialMusic(_initialAmbientalMusic, _initialAmbientalMusicToPlay, _initialAmbientalMusicVolume, SoundManager.MusicTypes.Ambiental);

            // Starting at -1 lets NextPhase's increment land on phase 0 with nothing to finish
            // first.
            _currentPhaseIndex = -1;
            foreach (var go in _objectsToActivateDuringThisSequence)
            {
                go.SetActive(true);
            }
            foreach (var go in _objectsToDeactivateAtThisSequenceStart)
            {
                go.SetActive(false);
            }

            NextPhase();
        }

        private void ManageInitialMusic(bool shouldPlayMusic, AudioClip music, float musicVolume, SoundManager.MusicTypes musicType)
        {
            // A set flag with a missing clip is not logged; the channel is just stopped, the same
            // as when the flag is off.
            if (shouldPlayMusic && music != null)
            {
                _musicController.PlayMusic(music, musicType, musicVolume);
            }
            else
            {
                _musicController.StopMusic(musicType);
            }
        }

        public void Finish()
        {
            EventManager.RemoveListener<NextPhaseEvent>(HandleNextPhaseEvent);

            foreach (var go in _objectsToActivateDuringThisSequence)
            {
                go.SetActive(false);
            }

            foreach (var phase in _phases)
            {
                phase?.Finish();
            }

            // Runs after every phase has finished, so the reboot stops voices and clears speaking
            // flags after each phase's own cleanup.
            foreach (var phase in _phases)
            {
                foreach(var subphase in phase.YieldableSubphases)
                {
                    if(subphase is CharacterDialogCinematicSubphase)
                    {
                        phase.RebootState();
                    }
                }
            }
        }

        public void RebootState()
        {
            foreach (var phase in _phases)
            {
                phase.RebootState();
            }
        }

        private void NextPhase()
        {
            // Trace with 3 phases: Play moves the index from -1 to 0, and two events reach phase
            // 2. A third event finishes phase 2, moves the index to 3 and plays nothing.
            CurrentPhase?.Finish();
            _currentPhaseIndex++;
            if (_currentPhaseIndex < _phases.Count)
            {
                CurrentPhase?.Play();
            }
        }

        private void HandleNextPhaseEvent(NextPhaseEvent e)
        {
            NextPhase();
        }

        [System.Serializable]
        public class CinematicPhaseList : ReorderableArray<CinematicPhase> { }

        [System.Serializable]
        public class GameObjectList : ReorderableArray<GameObject> { }
    }
}
