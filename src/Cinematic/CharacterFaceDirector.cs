/*
 * Switches a character between its faces, runs blinks, holds the eyes closed on request, and swaps
 * the mouths for a speaking object. After ChangeFace, only the chosen face's root object is
 * active. The current face is cached, or found lazily as the first face whose root is active.
 * Blink runs one coroutine at a time: it closes the eyes, waits, reopens them and raises a
 * BlinkFinishedEvent that carries this director. A keep-closed flag set by CloseEyes(true) turns
 * plain OpenEyes calls into no-ops until OpenEyes(true) is called. Each frame, the IsSpeaking flag
 * is matched against the speaking object's active state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.EventManager;
using UnityEngine;

namespace Cinematic
{
    public class CharacterFaceDirector : MonoBehaviour
    {
        //----------------------------------------------------------------------------
        // CONSTANTES
        //----------------------------------------------------------------------------
        private const string FACES_NAME = "Face_";

        //----------------------------------------------------------------------------
        // PROPIEDADES
        //----------------------------------------------------------------------------
        
        public bool IsSpeaking 
        {
            get { return _speak;}
            set { _speak = value; }
        }
        public CharacterFace CurrentFace 
        {
            get 
            {
                if (_currentFace == null) 
                {
                    // If no face root is active, the field stays null, so every later access
                    // searches again and logs again.
                    FetchCurrentFace();
                }
                return _currentFace;
            }
        }
        
        //----------------------------------------------------------------------------
        // ATRIBUTOS
        //----------------------------------------------------------------------------
        [Space(15)]
        [Header("Enable to Speak")]
        [SerializeField] private bool _speak = false;
        [Space(5)]
        [Header("Speaking mouth GameObject")]
        [SerializeField] private GameObject _speakReference;
        [SerializeField] private List<CharacterFace> _characterFaces;

        private Coroutine _blinkingCoroutine;
        /// <summary>
        /// Created on the first finished blink and reused for every later one, always carrying this
        /// director.
        /// </summary>
        private Director.Events.BlinkFinishedEvent _blinkFinishedEvent;
        private CharacterFace _currentFace;
        /// <summary>
        /// Set only by CloseEyes(true) and cleared only by OpenEyes(true).
        /// </summary>
        private bool _areEyesKeptClosed = false;

        //----------------------------------------------------------------------------
        // METODOS
        //----------------------------------------------------------------------------

        public void ChangeFace(CharacterFace newFace)
        {
            // A face not in this director's list is rejected, and the current face stays as it
            // was.
            if (!_characterFaces.Contains(newFace))
            {
                Debug.LogError($"error changing face. The character hasn't got the asked face: {newFace.FaceGameObject.name}");
                return;
            }

            // The current face is updated before the loop. The loop then turns off every other
            // face's root. Null entries are logged and skipped.
            _currentFace = newFace;
            foreach (CharacterFace characterFace in _characterFaces)
            {
                if (characterFace == null)
                {
                    Debug.LogError($"This face's gameobject reference is null: {gameObject.name}");
                    continue;
                }

                // Example: with faces [A, B, C], ChangeFace(B) leaves A off, B on and C off.
                characterFace.FaceGameObject.SetActive(newFace == characterFace);
            }
        }

        public void Blink(float blinkDuration)
        {
            // A blink started during another blink replaces it. The stopped coroutine never
            // reopens the eyes or raises its event; the new one does both.
            if (_blinkingCoroutine != null)
            {
                StopCoroutine(_blinkingCoroutine);
            }
            _blinkingCoroutine = StartCoroutine(BlinkCoroutine(blinkDuration));
        }

        private IEnumerator BlinkCoroutine(float blinkDuration)
        {
            CloseEyes();
            // WaitForSeconds uses scaled time, so with the time scale at 0 the eyes stay closed
            // until time resumes.
            yield return new WaitForSeconds(blinkDuration);
            OpenEyesAndTriggerBlinkFinished();            
        }

        public void OpenEyesAndTriggerBlinkFinished() 
        {
            // This is a plain open. If the eyes are being kept closed they stay closed, but the
            // finished event is still raised below, so listeners still see the blink end.
            OpenEyes();

            if (_blinkFinishedEvent == null)
            {
                _blinkFinishedEvent = new Director.Events.BlinkFinishedEvent { FaceDirector = this };
            }
            EventManager.TriggerEvent(_blinkFinishedEvent);
        }

        public void OpenEyes(bool forceOpen = false)
        {
            if (forceOpen)
            {
                // Clearing the flag first lets the forced open go through the check below.
                _areEyesKeptClosed = false;
            }

            // Without a current face nothing changes. CloseEyes, by contrast, ignores the
            // keep-closed flag and always closes.
            if (!_areEyesKeptClosed && CurrentFace != null)
            {
                CurrentFace.EyesOpenGameObject.SetActive(true);
                CurrentFace.EyesClosedGameObject.SetActive(false);   
            }
        }

        public void CloseEyes(bool keepClosed = false)
        {
            if (keepClosed)
            {
                _areEyesKeptClosed = true;
            }

            if (CurrentFace != null)
            {
                CurrentFace.EyesOpenGameObject.SetActive(false);
                CurrentFace.EyesClosedGameObject.SetActive(true);
            }
            else
            {
            	Debug.Log("CAN'T BLINK cause there's no active Face.");
            }
        }

        private void Update()
        {
            SpeakController();
        }

        /// <summary>
        /// This check reads activeInHierarchy. While a parent of the speaking object is inactive
        /// and IsSpeaking is true, the first branch runs again on every frame.
        /// </summary>
        private void SpeakController() 
        {
            // Si se quiere hablar y la referencia no esta activa que la active y los mouths esten desactivados
            if (IsSpeaking && _speakReference != null && !_speakReference.activeInHierarchy)
            {
                ActivateSpeak();
            }
            // Si no se quiere hablar y la referencia esta activa que la desactive y los mouths esten activados
            else if (!IsSpeaking && _speakReference != null && _speakReference.activeInHierarchy)
            {
                DisableSpeak();
            }
        }

        private void ActivateSpeak() 
        {
            foreach (CharacterFace characterFace in _characterFaces)
            {
                // Every face's mouth is hidden, so changing faces while speaking does not bring a
                // mouth back.
                characterFace.MouthGameObject.SetActive(false);
            }
            _speakReference.SetActive(true);
        }
        
        private void DisableSpeak() 
        {
            foreach (CharacterFace characterFace in _characterFaces)
            {
                characterFace.MouthGameObject.SetActive(true);
            }
            _speakReference.SetActive(false);
        }

        private void FetchCurrentFace()
        {
            foreach (CharacterFace characterFace in _characterFaces)
            {
                // Goes in list order and checks activeSelf, which ignores whether parent objects
                // are active.
                if (characterFace.FaceGameObject.activeSelf)
                {
                    _currentFace = characterFace;
                    return;
                }
            }
            Debug.Log($"No active face found for face: {gameObject.name}");
        }
    }
}
