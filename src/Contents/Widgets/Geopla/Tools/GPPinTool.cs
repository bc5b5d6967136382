/*
 * Manages a tray of pin slots from which pins are dragged or placed onto the geoplane, under a
 * limit on pins in use. Taking a pin, by a drag start or by AttachPin, moves it to the active list
 * and out of the tray. Its slot is then refilled with a clone of a hidden template pin, or left
 * empty, so the tray shows at most as many pins as remain under the limit, up to three. When an
 * active pin is destroyed, its listener frees a use and may refill an empty slot. Tutorial,
 * highlight and lock calls go only to the pins still in the tray.
 */
using static Definitions.General;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Contents.Widgets.Geopla.Tools {
    public class GPPinTool : GPTool {
        #region Private Fields
        /// <summary>
        /// Limit on pins taken out of the tray; ActivePin and the destroy listener compare against
        /// it to decide whether an emptied slot is refilled.
        /// </summary>
        private int _maxPins = 5;

        /// <summary>
        /// Tray slots; a null entry is a slot emptied by a take and not yet refilled.
        /// </summary>
        [SerializeField] private GPPin[] _gpPins;
        [SerializeField] private Transform _gpPinsParent;

        private GPPin _templateGPPin;
        /// <summary>
        /// Home positions of the slots, recorded in StartFuncCoroutine and used by CreatePin to
        /// place refill clones.
        /// </summary>
        private Vector3[] _initialPinPositions;

        private List<GPPin> _activedPins = new List<GPPin>();
        /// <summary>
        /// Incremented in ActivePin and decremented by the destroy listener.
        /// </summary>
        private int _currentUsingPins = 0;
        #endregion

        #region Publick Fields and Properties
        public override GameObject TargetTutorialEndPosition {
            get => base.TargetTutorialEndPosition;
            set {
                base.TargetTutorialEndPosition = value;
                // Forwards only to pins still in the tray; pins already taken out keep their
                // previous value.
                for (int i = 0; i < _gpPins.Length; i++) {
                    if (_gpPins[i] != null) {
                        _gpPins[i].TargetTutorialEndPosition = value;
                    }
                }
            }
        }
        /// <summary>
        /// The most recently taken pin, or null when none is out.
        /// </summary>
        public GPPin LastActivedGPPin => _activedPins.Count > 0 ? _activedPins[_activedPins.Count - 1] : null;
        public int MaxPins {
            get => _maxPins;
            set {
                _maxPins = value;
                // Removes every placed pin first, then hides the upper slots when the limit is
                // below three; a limit of 1 hides slots 2 and 1 and leaves only slot 0.
                DestroyAllPins();
                if (_maxPins < 3) {
                    int pinsToDisableCount = 3 - _maxPins;
                    for (int i = 0; i < pinsToDisableCount; i++) {
                        _gpPins[2 - i].gameObject.SetActive(false);
                    }
                }
            }
        }
        #endregion
        #region Publick Methods
        public override void ResetToolState() {
            base.ResetToolState();
            DestroyAllPins();
        }

        public override void TutorialMode(GameObject targetGameObject = null) {
            if (IsPlayingTutorialMode) { return; }
            for (int i = 0; i < _gpPins.Length; i++) {
                // Starts the tutorial on the first visible slot pin only.
                if (_gpPins[i] != null && _gpPins[i].gameObject.activeSelf) {
                    _gpPins[i].TutorialMode(targetGameObject);
                    StartTutorialMode();
                    break;
                }
            }
        }

        public override void Hightlight() {
            for (int i = 0; i < _gpPins.Length; i++) {
                if (_gpPins[i] != null && _gpPins[i].gameObject.activeSelf) {
                    _gpPins[i].Hightlight();
                }
            }
        }

        public override void AutoDelayedHighlight() {
            for (int i = 0; i < _gpPins.Length; i++) {
                if (_gpPins[i] != null && _gpPins[i].gameObject.activeSelf) {
                    _gpPins[i].AutoDelayedHighlight();
                }
            }
        }

        /// <summary>
        /// Takes the pin from the first filled slot, keeping the tray's z so it stays in the same UI plane.
        /// </summary>
        public GameObject AttachPin(Vector2 position, bool isLocked = false) {
            int pinIndex = 0;
            // Skips emptied slots; the pin in the first filled slot is the one placed.
            while (_gpPins[pinIndex] == null) { pinIndex++; }
            Vector3 worldPosition = position;
            worldPosition.z = _gpPins[pinIndex].transform.position.z;
            // ActivePin records the use and refills or empties the slot before the pin is moved to
            // the requested position.
            GameObject activedPin = ActivePin(pinIndex, isLocked);
            activedPin.transform.position = worldPosition;
            activedPin.SetActive(true);
            return activedPin;
        }

        public void DisablePin(int index) {
            // The index follows the order in which pins were taken out, not the tray slot order.
            _activedPins[index].gameObject.SetActive(false);
        }

        public override void Lock() {
            for (int i = 0; i < _gpPins.Length; i++) {
                if (_gpPins[i] != null) {
                    _gpPins[i].Lock();
                }
            }
        }

        public override void Unlock() {
            for (int i = 0; i < _gpPins.Length; i++) {
                if (_gpPins[i] != null) {
                    _gpPins[i].Unlock();
                }
            }
        }
        #endregion
        #region Private Methods
        private void Awake() {
            // The template is cloned from slot 0 before any pin is taken and kept inactive beside
            // the slots, so every refill copies a pin that has not been used.
            _templateGPPin = Instantiate(_gpPins[0], _gpPins[0].transform.parent);
            _templateGPPin.name = "Template_pin";
            _templateGPPin.gameObject.SetActive(false);
        }

        private void Start() {
            StartCoroutine(StartFuncCoroutine());
        }

        private IEnumerator StartFuncCoroutine() {
            // Listeners and home positions are set up only after this 0.1-second wait, so
            // CreatePin relies on the coroutine having finished.
            yield return new WaitForSeconds(0.1f);

            _initialPinPositions = new Vector3[_gpPins.Length];
            for (int i = 0; i < _gpPins.Length; i++) {
                ManageGPPinListeners(_gpPins[i]);
                _initialPinPositions[i] = _gpPins[i].transform.position;
            }
        }

        public void DestroyAllPins() {
            while (_activedPins.Count != 0) {
                // Each DestroyGPPin raises OnDestroyEvent, whose listener removes the pin from
                // _activedPins; that removal shrinks the list and ends this loop.
                _activedPins[0]?.DestroyGPPin();
            }
            _activedPins.Clear();
        }

        private GameObject ActivePin(int pinIndex = 0, bool isLocked = false) {
            _activedPins.Add(_gpPins[pinIndex]);
            _currentUsingPins++;
            if (isLocked) { 
                // A locked pin can no longer be dragged, and its raycaster is switched off, so it
                // receives no UI raycasts.
                _gpPins[pinIndex].Draggable.IsDraggable = false; 
                _gpPins[pinIndex].GraphicRaycaster.enabled = false;
            }

            GameObject pin = _gpPins[pinIndex].gameObject;
            // The taken pin stops starting new takes when it is dragged again, but keeps its
            // destroy, use and tutorial listeners.
            ManageGPPinListeners(_gpPins[pinIndex], false);

            // The slot is refilled only while at least three uses remain after this one: with a
            // limit of 5, the first two takes refill their slot and the third leaves it null.
            if (_maxPins - _currentUsingPins >= 3) {
                CreatePin(pinIndex);
            } else {
                _gpPins[pinIndex] = null;
            }
            // Moves the pin out of the tray into the parent for placed pins.
            pin.transform.parent = _gpPinsParent;

            return pin;
        }

        private GPPin CreatePin(int pinIndex) {
            GPPin newPin = Instantiate(_templateGPPin, _initialPinPositions[pinIndex], Quaternion.identity, _templateGPPin.transform.parent);
            newPin.gameObject.SetActive(true);
            newPin.transform.localScale = Vector3.one;
            ManageGPPinListeners(newPin);
            // Puts the clone at the emptied slot's place in the tray's sibling order, with its
            // scale reset to one.
            newPin.transform.SetSiblingIndex(pinIndex);
            _gpPins[pinIndex] = newPin;
            return newPin;
        }

        private void OnGPPinDragStart(GameObject gpPin) {
            int gpPinIndex = -1;
            // Finds the slot holding the dragged pin by comparing GameObjects.
            for (int i = 0; i < _gpPins.Length; i++) {
                if (_gpPins[i] != null && gpPin == _gpPins[i].gameObject) {
                    gpPinIndex = i;
                    break;
                }
            }
            ActivePin(gpPinIndex);
        }

        private void ManageGPPinListeners(GPPin pin, bool subscribe = true) {
            if (subscribe) {
                pin.Draggable.OnDragStartEvent += OnGPPinDragStart;
                pin.OnDestroyEvent += () => {
                    _activedPins.Remove(pin);
                    _currentUsingPins--;
                    int gpPinIndex = -1;
                    for (int i = 0; i < _gpPins.Length; i++) {
                        if (_gpPins[i] == null) {
                            gpPinIndex = i;
                            break;
                        }
                    }
                    // Refills the first empty slot once three or fewer uses remain. With a limit
                    // of 5 and 3 pins out, one slot is empty; destroying a pin leaves 3 remaining,
                    // and the slot is refilled.
                    if (gpPinIndex >= 0 && _maxPins - _currentUsingPins <= 3) {
                        CreatePin(gpPinIndex);
                    }
                };
                pin.OnUseExplicit += (GPTool tool) => { UseTool(); };
                pin.OnToolTutorialEnd += (GPTool tool) => { EndTutorialMode(); };
            } else {
                pin.Draggable.OnDragStartEvent -= OnGPPinDragStart; 
            }
        }
        #endregion
    }
}
