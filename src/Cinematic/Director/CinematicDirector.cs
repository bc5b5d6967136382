/*
 * Plays a scene's list of cinematic sequences in order, then loads a configured scene when the
 * list runs out. Start shows a loading panel and waits for translation data. Startup then builds
 * the music controller from the required SoundTranslator and hands each sequence the director, the
 * music controller, the event launcher and its index. It then subscribes to NextSequenceEvent and
 * starts the first sequence. The position is a single index into the list, starting at -1 so the
 * first advance reaches 0. Moving forward or back finishes the current sequence before another
 * plays. Pause and Play freeze and resume game time and audio together.
 */
using System;
using Core.EventManager;
using UnityEngine;
using Core.TranslationModule;
using Core.TranslationModule.Components;
using Core.Others;
using MyBox;
using Malee;

namespace Cinematic.Director
{
    /// <summary>
    ///  Clase que controla la cinematica en una escena
    /// </summary>
    [RequireComponent(typeof(SoundTranslator), typeof(CinematicEventLauncher))]
    public class CinematicDirector : MonoBehaviour
    {
        [Serializable]
        public class CinematicSequenceList : ReorderableArray<CinematicSequence> {}

        /// <summary>
        /// Debug fuere la build el idioma en el que vamos a reproducir la cinematica
        /// </summary>
        private enum AllowedLanguages
        {
            Catalan = 5,    // Id del translator de Catalan
            Spanish = 34,   // Id del translator de Spanish
            English = 10    // Id del translator de English
        }

        //-----------------------------------------------
        // PROPIEDADES
        //-----------------------------------------------

        /// <summary>
        /// Sequencia actual
        /// </summary>
        private CinematicSequence CurrentSequence 
        {
            get 
            {
                // An index outside the list gives null: -1 before the first sequence, or Count
                // after the last. PlayNextSequence treats null as the end, and the ?. calls skip
                // it.
                if (_currentSequenceIndex >= 0 && _currentSequenceIndex < _sequences.Count)
                {
                    return _sequences[_currentSequenceIndex];
                }
                else
                {
                    return null;
                }
            }
        }
        
        /// <summary>
        ///  Propiedad que devuelve si la reproduccion de la cinematica esta pausada
        /// </summary>
        public bool IsPaused { get; private set; }

        //-----------------------------------------------
        // ATRIBUTOS
        //-----------------------------------------------
        [SeparatorAttribute("Director", true)]
        [SerializeField] private bool _useDebugLanguage;
        [ConditionalField("_useDebugLanguage", false), SerializeField] private AllowedLanguages _debugLanguage;
        [SerializeField] private GameObject _loadingPanel;
        [SerializeField] private bool _showDebugSequenceAndPhaseText = true;
        [Reorderable(null, "Sequence", null, paginate = true, pageSize = 0)]
        [SerializeField] private CinematicSequenceList _sequences;
        [SeparatorAttribute("On Finish All Sequences", true)]
        [SerializeField, NaughtyAttributes.Scene] private string _sceneOnFinish;

        private int _currentSequenceIndex;

        private CinematicMusicController _musicController;
        private CinematicEventLauncher _eventLauncher;
        
        //-----------------------------------------------
        // METODOS
        //-----------------------------------------------

        /// <summary>
        /// Funcion para reanudar la reproduccion de la cinematica
        /// </summary>
        public void Play()
        {
            if(IsPaused)
            {
                IsPaused = false;
                // Sets the time scale back to 1 whatever it was before the pause.
                Time.timeScale = 1;
                _musicController.Resume();
            }
        }

        /// <summary>
        /// Funcion para pausar la reproduccion de la cinematica
        /// </summary>
        public void Pause()
        {
            if(!IsPaused)
            {
                IsPaused = true;
                // A time scale of 0 also halts scaled timers such as WaitForSeconds and
                // Time.deltaTime in the character and animation scripts.
                Time.timeScale = 0;
                _musicController.Pause();
            }
        }

        public void PlayNextSequence() 
        {
            // Resuming first means that changing sequence never leaves the game frozen; it does
            // nothing when not paused.
            Play();

            CurrentSequence?.Finish();
            // Example with 3 sequences at index 2: sequence 2 is finished, the index becomes 3,
            // CurrentSequence is null, and the final scene loads. If no scene is set, the error is
            // logged and the index stays past the end.
            _currentSequenceIndex++;

            if (CurrentSequence != null)
            {
                CurrentSequence.Play();
            }
            else
            {
                if (!string.IsNullOrEmpty(_sceneOnFinish))
                {
                    SceneLoader.LoadScene(_sceneOnFinish);
                }
                else
                {
                    Debug.LogError($"No final scene reference found");
                }
            }
        }

        public void PlayPreviousSequence() 
        {
            Play();

            // Consideramos que el finish de la secuencia en la que estamos actualmente la deja apagada correctamente
            CurrentSequence?.Finish();
            // The sequence being left is both finished and rebooted, whereas PlayNextSequence only
            // finishes it.
            CurrentSequence?.RebootState();
            _currentSequenceIndex--;
            // The clamp stops at 0, so going back from the first sequence finishes, reboots and
            // replays it (0 to -1 to 0). From past the end, nothing is finished and the last
            // sequence plays.
            _currentSequenceIndex = (int)Mathf.Clamp(_currentSequenceIndex, 0, Mathf.Infinity);
            CurrentSequence?.Play();
        }

        private void Start()
        {
            if (_loadingPanel != null)
            {
                _loadingPanel.SetActive(true);
            }

            // Inicializamos las traducciones
            TranslationsAPIHandler.FetchData();

            // If the data is already there, Startup runs at once; otherwise it runs when the fetch
            // completes.
            if (TranslationsAPIHandler.IsFetched)
            {
                Startup();
            }
            else
            {
                TranslationsAPIHandler.OnFetchCompleted += Startup;
            }
        }

        private void OnDestroy()
        {
            EventManager.RemoveListener<Events.NextSequenceEvent>(HandleNextSequenceEvent);
            // Unsubscribing here covers a director destroyed before the translation fetch
            // finished.
            TranslationsAPIHandler.OnFetchCompleted -= Startup;
        }

        private void OnGUI() 
        {
            // Debug.isDebugBuild is true in the editor and in development builds, so this label
            // never shows in a release build.
            if (_showDebugSequenceAndPhaseText && UnityEngine.Debug.isDebugBuild && CurrentSequence != null)
            {
                GUI.contentColor = Color.black;
                GUI.Label(new Rect(10, 10, 500, 20), $"Sequence: {_currentSequenceIndex} - Phase: {CurrentSequence.CurrentPhaseIndex}");
            }
        }

        private void Startup()
        {
            if (_loadingPanel != null)
            {
                _loadingPanel.SetActive(false);
            }
            
            // Validation only logs, so Startup goes on without a final scene.
            ValidateFields();
            _musicController = new CinematicMusicController(GetComponent<SoundTranslator>());
            _eventLauncher = GetComponent<CinematicEventLauncher>();
            // Needs the music controller and the event launcher already assigned, because each
            // sequence receives them. It also resets the index to -1 before the first advance.
            SetupSequences();
            EventManager.AddListener<Events.NextSequenceEvent>(HandleNextSequenceEvent);
            // With an empty list, this first call goes straight to loading the final scene.
            PlayNextSequence();
        }

        private void SetupSequences() 
        {
            _currentSequenceIndex = -1;
            for (int i = 0; i < _sequences.Count; i++)
            {
                _sequences[i].Setup(this, _musicController, _eventLauncher, i);
            }
        }

        private void HandleNextSequenceEvent(Events.NextSequenceEvent e) 
        {
            // Each NextSequenceEvent advances exactly one sequence.
            PlayNextSequence();
        }

        private void ValidateFields()
        {
            if (string.IsNullOrEmpty(_sceneOnFinish))
            {
                UnityEngine.Debug.LogError($"No final scene reference found");
            }
        }
    }
}
