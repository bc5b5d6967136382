/*
 * Holds the inspector references to one face: its root object, its mouth, and its open-eyes and
 * closed-eyes objects. They are exposed read-only for CharacterFaceDirector, which switches them
 * on and off to change faces, blink and speak.
 */
using System;
using UnityEngine;

namespace Cinematic 
{
    [Serializable]
    public class CharacterFace : MonoBehaviour
    {
        //----------------------------------------------------------------------------
        // CONSTANTES
        //----------------------------------------------------------------------------
        private const string MOUTH_NAME = "MOUTH";
        private const string EYES_NAME = "EYES";
        private const string EYES_OPEN_NAME = "Open";
        private const string EYES_CLOSED_NAME = "Closed";
        
        //----------------------------------------------------------------------------
        // PROPIEDADES
        //----------------------------------------------------------------------------
        public GameObject FaceGameObject 
        {
            // ChangeFace activates only this root object. FetchCurrentFace treats the first face
            // whose root is activeSelf as the current one.
            get { return _faceGameObject; }
        }
        public GameObject MouthGameObject 
        {
            get { return _mouthGameObject; }
        }
        public GameObject EyesOpenGameObject 
        {
            get { return _eyesOpenGameObject; }
        }
        public GameObject EyesClosedGameObject 
        {
            get { return _eyesClosedGameObject; }
        }

        //----------------------------------------------------------------------------
        // ATRIBUTOS
        //----------------------------------------------------------------------------
        [SerializeField] private GameObject _faceGameObject;
        /// <summary>
        /// While the character speaks, this mouth is hidden on every face, not only the current
        /// one.
        /// </summary>
        [SerializeField] private GameObject _mouthGameObject;
        /// <summary>
        /// OpenEyes and CloseEyes always set this object and EyesClosedGameObject to opposite
        /// active states.
        /// </summary>
        [SerializeField] private GameObject _eyesOpenGameObject;
        [SerializeField] private GameObject _eyesClosedGameObject;
    }
}
