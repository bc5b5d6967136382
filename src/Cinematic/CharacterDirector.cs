/*
 * Controls one character's blinking and face changes by passing calls on to its
 * CharacterFaceDirector, and exposes the character's animator and sprite arrays. Each frame,
 * Update runs the auto-blink check. Once a random wait drawn from the configured range has passed
 * with no blink under way, it blinks and draws a new wait. Blink sets _isBlinking. Only a
 * BlinkFinishedEvent raised by this character's own face director clears it and resets the timer.
 * The listener added in Start and removed in OnDestroy is therefore what lets the next auto blink
 * begin.
 */
using System;
using Core.EventManager;
using UnityEngine;
using MyBox;
using Anima2D;

namespace Cinematic
{
    public class CharacterDirector : MonoBehaviour
    {
        //----------------------------------------------------------------------------
        // PROPIEDADES
        //---------------------------------------------------------------------------- 
       
        public Animator AnimatorController { get { return _animator; } }    // Controlador de animaciones del personaje.
        public CharacterFaceDirector CharacterFaceDirector 
        { 
            get { return _characterFaceDirector; } 
        }   // Controlador de cara.
        public SpriteRenderer[] SpriteRenderers    // Listado de spriteRenderers del personaje.
        {
            get { return _spriteRenderers; }
        }    
        public SpriteMeshInstance[] SpriteMeshInstances   // Listado de spriteMeshInstances del personaje.
        {
            get { return _spriteMeshInstances; }
        }
        public SpriteMask[] SpriteMasks      // Listado de spriteMask del personaje.
        {
            get { return _spriteMasks; }
        }  
        public bool IsAutoBlinkEnabled 
        {
            get { return _isAutoBlinkEnabled; }
        }

        //----------------------------------------------------------------------------
        // ATRIBUTOS
        //----------------------------------------------------------------------------

        [SerializeField] private Animator _animator;
        [SerializeField] private CharacterFaceDirector _characterFaceDirector;

        [Header("Blinks")]
        [SerializeField] private float _blinkDurationDefault = .25f;
        [SerializeField] private bool _isAutoBlinkEnabled;
        [SerializeField, MinMaxRange(.1f, 20f)] private RangedFloat _timeBetweenBlinksRange = new RangedFloat(2f, 5f);
        /// <summary>
        /// -1 means no wait has been drawn yet; the first frame with auto blink enabled draws one.
        /// </summary>
        private float _nextTimeBetweenBlinks = -1f;
        private float _timeSinceLastBlink = 0f;
        /// <summary>
        /// Set by every Blink call and cleared only in OnBlinkFinished; while it is true the timer
        /// since the last blink does not advance.
        /// </summary>
        private bool _isBlinking = false;

        [Header("Sprites")]
        [SerializeField] private SpriteRenderer[] _spriteRenderers;
        [SerializeField] private SpriteMeshInstance[] _spriteMeshInstances;
        [SerializeField] private SpriteMask[] _spriteMasks;

        //----------------------------------------------------------------------------
        // METODOS
        //----------------------------------------------------------------------------

        public void ChangeFace(CharacterFace characterFace)
        {
            _characterFaceDirector.ChangeFace(characterFace);
            // Every face change ends with a blink of the default duration.
            Blink();
        }

        public void Blink()
        {
            Blink(_blinkDurationDefault);
        }

        public void Blink(float blinkDuration)
        {
            // A manual blink also pauses the auto-blink timer until the face director reports that
            // this blink has finished.
            _isBlinking = true;
            _characterFaceDirector.Blink(blinkDuration);
        }

        public void KeepEyesClosed()
        {
            _characterFaceDirector.CloseEyes(true);
        }

        public void RestoreEyesClosed()
        {
            _characterFaceDirector.OpenEyes(true);
        }

        private void Start()
        {
            // The event is global, so OnBlinkFinished ignores blinks of other characters' faces.
            EventManager.AddListener<Director.Events.BlinkFinishedEvent>(OnBlinkFinished);
        }

        private void Update()
        {
            CheckAutoBlinkSubroutine();
        }

        private void OnDestroy()
        {
            EventManager.RemoveListener<Director.Events.BlinkFinishedEvent>(OnBlinkFinished);
        }

        private void CheckAutoBlinkSubroutine()
        {
            if (_isAutoBlinkEnabled)
            {
                // Exact comparison with the -1 sentinel; any drawn wait replaces it for good.
                if (_nextTimeBetweenBlinks == -1)
                {
                    RandomizeTimeBetweenBlinks();
                }

                if (!_isBlinking)
                {
                    // Time.deltaTime is scaled, so while the time scale is 0 the auto-blink timer
                    // does not move.
                    _timeSinceLastBlink += Time.deltaTime;
                    // Example: with a drawn wait of 3.2 s at 60 fps, about 192 frames pass before
                    // Blink; the timer is not reset here but when the blink ends.
                    if (_timeSinceLastBlink >= _nextTimeBetweenBlinks)
                    {
                        Blink();
                        // The next wait is drawn at once, but counting only starts after
                        // OnBlinkFinished zeroes the timer, so the gap is measured from when the
                        // eyes reopen.
                        RandomizeTimeBetweenBlinks();
                    }
                }
            }
        }

        private void RandomizeTimeBetweenBlinks()
        {
            _nextTimeBetweenBlinks = UnityEngine.Random.Range(_timeBetweenBlinksRange.Min, _timeBetweenBlinksRange.Max);
        }

        private void OnBlinkFinished(Director.Events.BlinkFinishedEvent e)
        {
            if (e.FaceDirector != _characterFaceDirector)
                return;
            // Resetting here, not in Blink, keeps the blink's own duration out of the gap between
            // blinks.
            _isBlinking = false;
            _timeSinceLastBlink = 0f;
        }
    }    
}
