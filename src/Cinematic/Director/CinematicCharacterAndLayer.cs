/*
 * Serializable settings for one character inside a cinematic step: the CharacterDirector to use
 * and which changes to apply. The changes are a sorting layer, an animation, a face, and closing
 * the eyes or blinking with an optional custom duration. In the inspector, each dependent field is
 * shown only when its flag is on, and they chain: close eyes, then blink, then custom duration,
 * then the duration value. Every property is read-only except AnimationName.
 */
using System;
using UnityEngine;
using MyBox;

namespace Cinematic.Director
{
    /// <summary>
    /// Subclase del CinematicDirector que contiene las referencias para controlar los diferentes personajes
    /// y las diferentes propiedades de estos.
    /// </summary>
    [Serializable]
    public class CinematicCharacterAndLayer
    {   
        //-----------------------------------------------
        // PROPIEDADES
        //-----------------------------------------------

        public CharacterDirector CharacterDirector { get => _characterDirector; }
        public bool ChangeSortingLayer { get => _changeSortingLayer; }
        public int SortingLayer { get => _sortingLayer; }
        public bool LaunchAnimation { get => _launchAnimation;}
        public CharacterLayerCinematicSubphase.AnimationType AnimationToLaunch { get => _animationToLaunch;}
        public bool ShouldChangeFace { get => _changeFace; }
        public CharacterFace CharacterFace { get => _characterFace; }
        /// <summary>
        /// Like the other flags, these return the stored value without checking the controlling
        /// flag. For example, ShouldBlink can be true while ShouldCloseEyes is false, so readers
        /// should test the flags in chain order.
        /// </summary>
        public bool ShouldCloseEyes { get => _closeEyes; }
        public bool ShouldBlink { get => _blink; }
        public bool UseCustomDuration { get => _useCustomDuration; }
        public float CustomDuration { get => _customDuration; }
        public string AnimationName {
            get {
                return animationName;
            }
            set {
                animationName = value;
            }
        }

        //-----------------------------------------------
        // ATRIBUTOS
        //-----------------------------------------------
        [SerializeField] private CharacterDirector _characterDirector;
        [SerializeField] private bool _changeSortingLayer;
        [SerializeField, SpriteLayer] private int _sortingLayer;
        [SerializeField] private bool _launchAnimation;
        [ConditionalField("_launchAnimation")] [SerializeField] private CharacterLayerCinematicSubphase.AnimationType _animationToLaunch;
        /// <summary>
        /// Read-only in the inspector but writable through AnimationName, so its value is filled in
        /// from code.
        /// </summary>
        [ConditionalField("_launchAnimation")] [ReadOnly] [SerializeField] private string animationName;
        [SerializeField] private bool _changeFace;
        [ConditionalField("_changeFace")] [SerializeField] private CharacterFace _characterFace;
        [SerializeField] private bool _closeEyes;
        [ConditionalField("_closeEyes")] [SerializeField] private bool _blink;
        [ConditionalField("_blink")] [SerializeField] private bool _useCustomDuration;
        [ConditionalField("_useCustomDuration")] [SerializeField] private float _customDuration;
    }
}
