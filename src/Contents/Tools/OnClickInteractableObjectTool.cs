/*
 * Turns a UI element into a two-state toggle driven by pointer clicks or by SimulateInteraction.
 * Both entry points pass the same guards, then Interact applies each enabled effect (sprite,
 * sound, color, animator trigger, listed extra functions) using the array element that matches the
 * current state, and flips the state. The _done flag picks that element, and _interactable,
 * cleared for a while by the Uninteractable coroutine, blocks new interactions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Contents.Tools
{ 
    public class OnClickInteractableObjectTool : MonoBehaviour, IPointerClickHandler
    {
        [Header("Object interactions")]
        [Tooltip("Bool to determine if interaction is made only once")] public bool _doOnce;
        [Tooltip("Bool to determine if there's a sprite swap in the interaction")] public bool _spriteSwap;
        [Tooltip("Bool to determine if there's a sprite swap in the interaction")] public bool _audioPlay; 
        [Tooltip("Bool to determine if there's a color change in the interaction")] public bool _colorChange;
        [Tooltip("Bool to determine if an animation gets played when interacting")] public bool _animationPlay;
        [Tooltip("Bool to determine if there's a delay between interactions")] public bool _interactionDelay;
        public bool _callAditionalFunctions;
        /// <summary>
        /// False until the first interaction, then it alternates on each one, so it both selects
        /// the array element and, with _doOnce set, stops later interactions.
        /// </summary>
        private bool _done = false;

        [Header("Interactable object variables where element zero is initial and one is final")]
        [SerializeField] private Image _image;
        [SerializeField] private Sprite[] _sprites;
        [SerializeField] private AudioClip[] _audios;
        [SerializeField] private Color[] _colors;
        [SerializeField] private Animator _animator;
        [SerializeField] private string[] _animationNames;
        [SerializeField] private int _uninteractableTime;
        [SerializeField] private AdditionalFunctionType[] _additionalFunctions;

        /// <summary>
        /// Cleared only while Uninteractable runs; both entry points check it before anything else.
        /// </summary>
        private bool _interactable = true;

        public enum AdditionalFunctionType
        {
            None,
            Testing,
        }

        /// <summary>
        /// With _doOnce set, only a click while _done is still false gets through; otherwise every
        /// click while interactable does.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (_interactable)
            {
                if (_doOnce == true)
                {
                    if (_done == false)
                    {
                        Interact();
                    }
                }
                else
                {
                    Interact();
                }
            }
        }

        private void Start()
        {
            // Falls back to an Image on the same GameObject, which the sprite and color steps
            // write to.
            if (!_image)
            {
                _image = gameObject.GetComponent<Image>();
            }
        }

        private void Interact()
        {
            // First call: _done is false, so index is 1 (final values); _done then flips to true,
            // and the next call uses index 0 to restore the initial values. Each enabled array
            // therefore needs at least two elements.
            int index = _done ? 0 : 1;

            if (_spriteSwap == true && _sprites[index] != null)
            {
                _image.sprite = _sprites[index];
            }

            if (_audioPlay == true && _audios[index] != null)
            {
                SoundManager.Instance.PlaySoundEffect(_audios[index], 1f, true);
            }

            if (_colorChange == true)
            {
                Color currentColor = _colors[index];
                _image.color = _colors[index];
            }

            if (_animationPlay == true && _animator != null && !string.IsNullOrEmpty(_animationNames[index]))
            {
                _animator.SetTrigger(_animationNames[index]);
            }

            // Started before _done flips; while it runs, both entry points ignore input.
            if (_interactionDelay)
            {
                StartCoroutine(Uninteractable());
            }

            if (_callAditionalFunctions == true)
            {
                // Entries set to None are skipped; the rest run in array order.
                for (int i = 0; i < _additionalFunctions.Length; i++)
                {
                    if (_additionalFunctions[i] != AdditionalFunctionType.None)
                    {
                        AdditionalFunction(_additionalFunctions[i]);
                    }
                }
            }

            _done = !_done;
        }

        IEnumerator Uninteractable()
        {
            _interactable = false;
            // Waits _uninteractableTime whole seconds of scaled game time.
            yield return new WaitForSeconds(_uninteractableTime);
            _interactable = true;
        }

        public void AdditionalFunction(AdditionalFunctionType additionalFunction)
        {
            // Only Testing has an action here; any other value does nothing.
            if (additionalFunction == AdditionalFunctionType.Testing)
            {
                Testing();
            }
        }

        /// <summary>
        /// Lets other code trigger the same guarded interaction without a pointer event.
        /// </summary>
        public void SimulateInteraction()
        {
            if (_interactable)
            {
                if (_doOnce == true)
                {
                    if (_done == false)
                    {
                        Interact();
                    }
                }
                else
                {
                    Interact();
                }
            }
        }

        public void Testing()
        {
            Debug.Log("Doing something");
        }
    }
}
