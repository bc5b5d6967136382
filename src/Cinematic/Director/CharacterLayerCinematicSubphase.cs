/*
 * Applies per-character visual changes when a phase starts. For each configured entry it can move
 * the character's sprites and sprite meshes to another sorting layer, fire an animator trigger,
 * swap the face expression, and blink or close the eyes. Layer changes happen at once in Play. The
 * trigger, face and eye changes each start as a coroutine on the holder that waits one frame
 * first. Finish, called when the phase ends, calls RestoreEyesClosed for entries that asked to
 * close eyes; an entry with no character director is logged and skipped.
 */
namespace Cinematic.Director
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using static CinematicPhase;

    public class CharacterLayerCinematicSubphase : ICinematicSubphase, IPlayable, IRebootable, IFinishable
    {
        /// <summary>
        /// Animations a phase can request; SetupAnimationCollection maps each value to the animator
        /// trigger name it fires.
        /// </summary>
        public enum AnimationType
        {
            Idle_01,
            Walk,
            Speak,
            Run,
            Question,
            Celebration,
            Hello,
            Laugh,
            Dance,
            Jump,
            Thinking,
            Affirmation,
            Deny,
            Stop,
            Idle_02,
            Idle_03,
            Idle_04,
            Idle_05,
            Custom_01,
            Custom_02,
            Custom_03,
            Custom_04,
            Custom_05
        }

        private CharacterAndLayerList _characters;

        private int _sequenceNumber;
        private int _phaseNumber;

        private MonoBehaviour _coroutineHolder;

        /// <summary>
        /// Keyed by the integer value of AnimationType and filled once in the constructor.
        /// </summary>
        private Dictionary<int, string> _animationTypeToTriggerCollection;

        public CharacterLayerCinematicSubphase(
            CharacterAndLayerList characters,
            int sequenceNumber,
            int phaseNumber,
            MonoBehaviour coroutineHolder)
        {
            _characters = characters;
            _sequenceNumber = sequenceNumber;
            _phaseNumber = phaseNumber;
            _coroutineHolder = coroutineHolder;

            SetupAnimationCollection();
        }

        public void Play()
        {
            // Each entry is handled on its own, so one null director logs an error without
            // stopping the others.
            foreach (var characterAndLayer in _characters)
            {
                if (characterAndLayer.CharacterDirector != null)
                {
                    ChangeCharacterLayers(characterAndLayer);
                    LaunchCharacterNextFrameCoroutines(characterAndLayer);
                }
                else
                {
                    LogToolMisuse();
                }
            }
        }

        public void RebootState()
        {
            // Do nothing.
        }

        /// <summary>
        /// Only entries with ShouldCloseEyes are touched, the same flag that made Play start
        /// CloseEyesNextFrame.
        /// </summary>
        public void Finish()
        {
            foreach (var characterAndLayer in _characters)
            {
                if (characterAndLayer.ShouldCloseEyes)
                {
                    if (characterAndLayer.CharacterDirector != null)
                    {
                        characterAndLayer.CharacterDirector.RestoreEyesClosed();
                    }
                    else
                    {
                        LogToolMisuse();
                    }
                }
            }
        }

        private void ChangeCharacterLayers(CinematicCharacterAndLayer characterAndLayer)
        {
            // Sprite renderers and sprite meshes get the same layer id, so the whole character
            // moves to the new sorting layer as one.
            if (characterAndLayer.ChangeSortingLayer)
            {
                foreach (var spriteRenderer in characterAndLayer.CharacterDirector.SpriteRenderers)
                {
                    spriteRenderer.sortingLayerID = characterAndLayer.SortingLayer;
                }

                foreach (var mesh in characterAndLayer.CharacterDirector.SpriteMeshInstances)
                {
                    mesh.sortingLayerID = characterAndLayer.SortingLayer;
                }
            }
        }

        private void SetupAnimationCollection()
        {
            // Every AnimationType value has an entry here, so a new enum value needs a matching
            // trigger name or LaunchAnimationNextFrame will log an error for it.
            _animationTypeToTriggerCollection = new Dictionary<int, string>
            {
                [(int)AnimationType.Idle_01] = "IDLE_01",
                [(int)AnimationType.Walk] = "WALK",
                [(int)AnimationType.Speak] = "SPEAK",
                [(int)AnimationType.Run] = "RUN",
                [(int)AnimationType.Question] = "QUESTION",
                [(int)AnimationType.Celebration] = "CELEBRATION",
                [(int)AnimationType.Hello] = "HELLO",
                [(int)AnimationType.Laugh] = "LAUGH",
                [(int)AnimationType.Dance] = "DANCE",
                [(int)AnimationType.Jump] = "JUMP",
                [(int)AnimationType.Thinking] = "THINKING",
                [(int)AnimationType.Affirmation] = "AFFIRMATION",
                [(int)AnimationType.Deny] = "DENY",
                [(int)AnimationType.Stop] = "STOP",
                [(int)AnimationType.Idle_02] = "IDLE_02",
                [(int)AnimationType.Idle_03] = "IDLE_03",
                [(int)AnimationType.Idle_04] = "IDLE_04",
                [(int)AnimationType.Idle_05] = "IDLE_05",
                [(int)AnimationType.Custom_01] = "CUSTOM_01",
                [(int)AnimationType.Custom_02] = "CUSTOM_02",
                [(int)AnimationType.Custom_03] = "CUSTOM_03",
                [(int)AnimationType.Custom_04] = "CUSTOM_04",
                [(int)AnimationType.Custom_05] = "CUSTOM_05",
            };
        }

        private void LaunchCharacterNextFrameCoroutines(CinematicCharacterAndLayer characterAndLayer)
        {
            // The three effects are independent; an entry can request any combination, and each
            // starts its own coroutine.
            if (characterAndLayer.LaunchAnimation)
            {
                _coroutineHolder.StartCoroutine(LaunchAnimationNextFrame(characterAndLayer));
            }

            if (characterAndLayer.ShouldChangeFace)
            {
                _coroutineHolder.StartCoroutine(ChangeFaceNextFrame(characterAndLayer));
            }

            if (characterAndLayer.ShouldCloseEyes)
            {
                _coroutineHolder.StartCoroutine(CloseEyesNextFrame(characterAndLayer));
            }
        }

        private IEnumerator LaunchAnimationNextFrame(CinematicCharacterAndLayer characterAndLayer)
        {
            // Waits one frame, so the trigger is set on the frame after Play, after that frame's
            // layer change has already been applied.
            yield return null;

            int animationNumber = (int) characterAndLayer.AnimationToLaunch;

            // A value with no mapping, such as an int cast to AnimationType that is not a declared
            // member, gets the error log instead of a trigger.
            if (_animationTypeToTriggerCollection.ContainsKey(animationNumber))
            {
                characterAndLayer.CharacterDirector.AnimatorController.SetTrigger(_animationTypeToTriggerCollection[animationNumber]);
            }
            else
            {
                Debug.LogError("Animation trigger name not defined for animation type: " + characterAndLayer.AnimationToLaunch);
            }
        }

        private IEnumerator ChangeFaceNextFrame(CinematicCharacterAndLayer characterAndLayer)
        {
            yield return null;

            // A null face is only caught here, one frame after Play, not when Play checks the
            // entry.
            if (characterAndLayer.CharacterFace == null)
            {
                Debug.LogError("null face when trying to change face expression");
            }
            else
            {
                characterAndLayer.CharacterDirector.ChangeFace(characterAndLayer.CharacterFace);
            }
        }

        private IEnumerator CloseEyesNextFrame(CinematicCharacterAndLayer characterAndLayer)
        {
            yield return null;

            // ShouldBlink picks a timed blink, using CustomDuration when UseCustomDuration is set.
            // Otherwise KeepEyesClosed is called, which Finish later pairs with RestoreEyesClosed.
            if (characterAndLayer.ShouldBlink)
            {
                if (characterAndLayer.UseCustomDuration)
                {
                    characterAndLayer.CharacterDirector.Blink(characterAndLayer.CustomDuration);
                }
                else
                {
                    characterAndLayer.CharacterDirector.Blink();
                }
            }
            else
            {
                characterAndLayer.CharacterDirector.KeepEyesClosed();
            }
        }

        private void LogToolMisuse()
        {
            // Prefixes the message with the numbers of the entry that has a null director, e.g.
            // "Sequence: 0, Phase: 2 -> ...".
            var sequenceInfo = $"Sequence: {_sequenceNumber}, Phase: {_phaseNumber} -> ";
            string errorString = "Character layer subphase reference is null";
            Debug.LogError($"{sequenceInfo}{errorString}");
        }
    }
}
