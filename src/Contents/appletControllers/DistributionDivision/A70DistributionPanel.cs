/*
 * Implements a yes/no panel component. Initialize stores two callbacks, maps each ButtonType to
 * its button, layers the canvases and attaches the callbacks to the buttons' click events. Open
 * and Close drive the Show animator bool, Locked toggles both buttons, and OnDestroy detaches the
 * stored callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.AppletControllers.DistributionDivision
{
    public class A70DistributionPanel : MonoBehaviour
    {
        [Header("Panel components")] 
        [SerializeField] private GameObject _gameObject;
        [SerializeField] private Animator _animator;
        
        [Header("Buttons")] 
        [SerializeField] private Button _yesButton;
        [SerializeField] private Button _noButton;
        [SerializeField] private Canvas[] _buttonCanvases;

        [Header("Others")] 
        [SerializeField] private Canvas _canvas;
        [SerializeField] private Canvas _backgroundCanvas;

        public const float OPEN_ANIMATION_LENGTH = 3f;

        private readonly int _showTrigger = Animator.StringToHash("Show");
        private static readonly int BUTTON_ZOOM_TRIGGER = Animator.StringToHash("Zoom");
        
        private UnityAction _yesCallback;
        private UnityAction _noCallback;
        
        /// <summary>
        /// Built in Initialize, so TriggerButtonAnimation throws on any call made before Initialize
        /// has run.
        /// </summary>
        private Dictionary<int, Button> _buttonTypes;

        /// <summary>
        /// Write-only: true makes both buttons non-interactable, and false makes them interactable
        /// again.
        /// </summary>
        public bool Locked
        {
            set
            {
                _yesButton.interactable = !value;
                _noButton.interactable = !value;
            }
        }

        public int CanvasLayerId => _canvas.sortingLayerID;
        public int CanvasLayerOrder => _canvas.sortingOrder;

        public void Initialize(UnityAction yesCallback, UnityAction noCallback)
        {
            _gameObject.SetActive(true);
            _yesCallback = yesCallback;
            _noCallback = noCallback;
            _buttonTypes = new Dictionary<int, Button>
            {
                { (int)ButtonType.Yes, _yesButton },
                { (int)ButtonType.No, _noButton }
            };
            HandleCanvases();
            AddListeners();
        }

        public void Open()
        {
            // The object is activated on demand, since the animator only plays while its game
            // object is active.
            if (!_gameObject.activeSelf)
            {
                _gameObject.SetActive(true);
            }
            _animator.SetBool(_showTrigger, true);
        }

        public void Close()
        {
            _animator.SetBool(_showTrigger, false);
        }

        public void TriggerButtonAnimation(ButtonType buttonType)
        {
            _buttonTypes[(int)buttonType].animator.SetTrigger(BUTTON_ZOOM_TRIGGER);
        }

        private void AddListeners()
        {
            _yesButton.onClick.AddListener(_yesCallback);
            _noButton.onClick.AddListener(_noCallback);
        }

        /// <summary>
        /// Removal works because the same delegate instances stored in Initialize are passed back
        /// here.
        /// </summary>
        private void Dispose()
        {
            _yesButton.onClick.RemoveListener(_yesCallback);
            _noButton.onClick.RemoveListener(_noCallback);
        }
        
        /// <summary>
        /// Keeps every canvas on the main canvas's sorting layer, with the background one order
        /// below and each button one order above. For example, order 10 gives the background 9 and
        /// the buttons 11.
        /// </summary>
        private void HandleCanvases()
        {
            _backgroundCanvas.sortingLayerID = _canvas.sortingLayerID;
            _backgroundCanvas.sortingOrder = _canvas.sortingOrder - 1;
            foreach (var buttonCanvas in _buttonCanvases)
            {
                buttonCanvas.sortingLayerID = _canvas.sortingLayerID;
                buttonCanvas.sortingOrder = _canvas.sortingOrder + 1;
            }
        }
        
        private void OnDestroy()
        {
            Dispose();
        }

        public enum ButtonType
        {
            Yes,
            No,
        }
    }
}
