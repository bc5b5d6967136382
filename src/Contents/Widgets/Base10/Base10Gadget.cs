/*
 * Runs a base-ten manipulative board: it spawns unit, ten, hundred and thousand pieces (plus 2, 5
 * and 9 pieces) from prefabs, tracks which ones are selected, and offers join, pull-apart, rotate
 * and delete actions on that selection. Each piece is wired to this widget's handlers when it is
 * created, so its select and deselect events keep _selectedReglets current, and every selection
 * change reruns ManageButtons to enable or disable the action buttons. Joins, rotations and
 * displacements animate in coroutines that raise and lower the _nJoins, _nRotations and
 * _nDisplacements counters, which IsAbleToAction reads to gate deletion. Creation, batch deletion,
 * displacement and finished joins raise OnRegletsModified for outside listeners, while
 * _lockedActions and _isRegletLocked block most actions.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.AppletControllers.A40;
using Core.ManipulativeZone;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.Widgets.Base10
{
    /// <summary>
    /// Implements both IGadget and IWidget; DisactiveGadget and Reset are the teardown entry
    /// points, and both end in DestroyAllReglets.
    /// </summary>
    public class Base10Gadget : MonoBehaviour, IGadget, IWidget
    {
        #region Delegates

        /// <summary>
        /// Signature of the creation and destruction events below, which hand over the affected
        /// piece.
        /// </summary>
        public delegate void RegletDelegate(Reglet reglet);

        #endregion

        #region Public Properties

        /// <summary>
        /// Lower-left corner of the area that PullApartReglets pushes a piece back into before
        /// splitting it.
        /// </summary>
        public Transform leftBottomPosition => _leftBottomLateralCreationPosition;
        /// <summary>
        /// Upper-right corner of that same area; CreateRegletOnClick also compares its x to decide
        /// when the spawn anchor stops moving right.
        /// </summary>
        public Transform rightTopPosition => _rightTopLateralCreationPosition;


        public Transform RegletsParent => _regletsParent;

        /// <summary>
        /// When true, deleting a piece only fades it to half alpha and each select or deselect
        /// toggles that fade, instead of destroying the GameObject.
        /// </summary>
        public bool BlurDeletedReglets
        {
            get => _blurIsteadOfDelete;
            set => _blurIsteadOfDelete = value;
        }
        
        public bool IsDisplacementAble
        {
            get => _isDisplacementAble;
            set => _isDisplacementAble = value;
        }

        public bool IsLocked
        {
            get => _lockedActions;
            set => _lockedActions = value;
        }


        /// <summary>
        /// False only while a rotation runs at the same time as a join or a displacement; in every
        /// other state it is true. DestroyRegletsCoroutine checks it before deleting anything.
        /// </summary>
        public bool IsAbleToAction =>
            (_nDisplacements == 0 && _nJoins == 0) || _nRotations == 0;

        public GameObject RootGameObject => _widgetRootGameObject;

        public WidgetConfiguration WidgetConfiguration => _widgetConfiguration;

        public Button JoinButton
        {
            get => _joinButton;
            set => _joinButton = value;
        }

        /// <summary>
        /// The pull-apart button, stored in _displacementButton.
        /// </summary>
        public Button BreakButton
        {
            get => _displacementButton;
            set => _displacementButton = value;
        }

        public Button RotateButton
        {
            get => _rotateButton;
            set => _rotateButton = value;
        }

        #endregion

        #region Private and Protected Methods

        /// <summary>
        /// Records the spawn anchor's starting position so DestroyAllReglets can restore the
        /// click-spawn grid, and subscribes to the free selector so that any picked GameObject
        /// carrying a Reglet gets selected. The ManageButtons call at the end sets the initial
        /// button states from whatever selection exists at that point.
        /// </summary>
        private void Awake()
        {
            _startPosition = _instatiateRegletPos.position;
            print(_startPosition);
            _regletsInstantiated = new List<GameObject>();

            if (_instatiateRegletPos != null)
            {
                _initialPositionRegletPos = _instatiateRegletPos.position;
            }

            if (_selector != null)
            {
                _selector.OnGameObjectIsSelected += OnGameObjectIsSelected;
            }

            ManageButtons();
        }

        /// <summary>
        /// Each of these switch methods stores an outside on/off flag and then calls ManageButtons,
        /// so the interactable value written directly is recomputed at once; the button ends up
        /// enabled only if both the flag and the current selection allow it.
        /// </summary>
        public void JoinButtonSwich(bool activated)
        {
            _joinButton.interactable = activated;
            _joinButtonActivated = activated;
            ManageButtons();
        }


        public void PullApartButtonSwich(bool activated)
        {
            _displacementButton.interactable = activated;
            _pullApartButtonActivated = activated;
            ManageButtons();
        }

        public void RotateButtonSwich(bool activated)
        {
            _rotateButton.interactable = activated;
            _rotateButtonActivated = activated;
            ManageButtons();
        }

        public void DeleteButtonSwich(bool activated)
        {
            _removeButton.interactable = activated;
            _removeButtonActivated = activated;
            ManageButtons();
        }


        /// <summary>
        /// Setting the limit also refreshes the spawn buttons: button i is interactable only when
        /// the limit is at least i + 1. A limit of 2 therefore enables buttons 0 and 1 and disables
        /// the rest. CreateReglet applies the same bound to regletType.
        /// </summary>
        public int LimitUnitUsage
        {
            get => _numberOfDifferentReglets;
            set
            {
                _numberOfDifferentReglets = value;
                for (int i = 0; i < _regletSpawnButtonImages.Length; i++)
                {
                    _regletSpawnButtonImages[i].interactable =
                    _numberOfDifferentReglets >= i + 1;
                }
            }
            
        }

        public bool IsRegletLocked { get => _isRegletLocked; set => _isRegletLocked = value; }

        /// <summary>
        /// Selector callback; GameObjects without a Reglet component are ignored.
        /// </summary>
        private void OnGameObjectIsSelected(GameObject g)
        {
            Reglet reglet = g.GetComponent<Reglet>();
            if (reglet != null)
            {
                reglet.Select();
            }
        }

        /// <summary>
        /// Starts a quarter turn of every selected piece unless pieces are locked, rotation is
        /// switched off, or a rotation is already animating. The selection is copied to an array,
        /// so later changes to the selection do not affect the running coroutine.
        /// </summary>
        public void Rotate()
        {
            if (_isRegletLocked || !_isRototationActived)
                return;

            if (_nRotations == 0)
            {
                StartCoroutine(RotateCoroutine(_selectedReglets.ToArray(), new Vector3(0, 0, 90), 0.5f));
            }
        }

        public void CountValue()
        {
            CountInstantiatedRegletsValues();
        }

        /// <summary>
        /// Adds up Value over _regletsInstantiated, reading the Reglet component of each tracked
        /// GameObject. For example, pieces whose values are 10, 10 and 1 return 21, and an empty
        /// list returns 0.
        /// </summary>
        public int CountInstantiatedRegletsValues()
        {
            int localValue = 0;
            for (int i = 0; i < _regletsInstantiated.Count; i++)
            {
                localValue += _regletsInstantiated[i].GetComponent<Reglet>().Value;
            }

            Debug.Log("value of current reglet objectes = " + localValue);
            return localValue;
        }

        /// <summary>
        /// These only matter when _enableDragOnExit is set. In that case CreateReglet and
        /// CreateRegletByClick create nothing until EnableDragBool has opened the drag window, and
        /// DisableDragBool closes it again.
        /// </summary>
        public void EnableDragBool()
        {
            if (_enableDragOnExit)
            {
                _onButtonDrag = true;
            }
        }

        public void DisableDragBool()
        {
            if (_enableDragOnExit)
            {
                _onButtonDrag = false;
            }
        }

        /// <summary>
        /// Moves the given pieces under _regletsParent and lines them up along local x in steps of
        /// 0.1, so the third piece lands at x = 0.2; the selection is then cleared.
        /// </summary>
        public void RepositionReglets(List<Reglet> reglets)
        {
            for (int i = 0; i < reglets.Count; i++)
            {
                reglets[i].transform.SetParent(_regletsParent);
                reglets[i].GetComponent<RectTransform>().localPosition = new Vector3(0 + (0.1f * i), 0, 0);
            }

            DeselectAll();
        }

        /// <summary>
        /// Selects every piece so that the selection becomes the list to walk, then deletes each
        /// one at once instead of going through the coroutine. This path checks neither
        /// IsAbleToAction nor the lock flags, and in blur mode the pieces only fade.
        /// </summary>
        public void DestroyAllRegletsImmediate()
        {
            SelectAllReglets();

            foreach (var reglet in _selectedReglets)
            {
                if (reglet != null)
                {
                    DestroyReglet(reglet);
                }
            }
        }

        /// <summary>
        /// Selects everything and hands it to DestroyReglets, then resets the piece count and the
        /// click-spawn grid, so the next CreateRegletOnClick starts again from the position
        /// recorded in Awake.
        /// </summary>
        public void DestroyAllReglets()
        {
            SelectAllReglets();

            DestroyReglets();
            _nReglets = 0;
            _regletsClickSpawned = 0;
            // A zero x is treated as meaning that no start position was recorded, and the anchor
            // is left where it is.
            if (_startPosition.x != 0)
            {
                _instatiateRegletPos.position = _startPosition;
            }

            _initialPositionRegletPos = _startPosition;
        }

        /// <summary>
        /// When a drag starts, every other selected piece whose dragging is enabled is reparented
        /// under the dragged one so the group follows it; OnRegletEndedDragging undoes this.
        /// </summary>
        private void OnRegletStartDragging(GameObject reglet)
        {
            if (reglet != null)
            {
                foreach (var r in _selectedReglets)
                {
                    if (r != null && (r.gameObject != reglet.gameObject) &&
                        r.GetComponent<DraggableGameObject>().IsDragEnabled)
                    {
                        r.transform.SetParent(reglet.transform);
                    }
                }
            }
        }

        /// <summary>
        /// Lock and Unlock flip _lockedActions and the creation buttons together; ManageButtons
        /// then sets join, break, rotate and delete from the lock state and the selection.
        /// RotateCoroutine uses this pair to freeze input for the length of a turn.
        /// </summary>
        public void Lock()
        {
            _lockedActions = true;
            foreach (var b in _creationButtons)
            {
                b.interactable = false;
            }

            ManageButtons();
        }

        public void Unlock()
        {
            _lockedActions = false;
            foreach (var b in _creationButtons)
            {
                b.interactable = true;
            }

            ManageButtons();
        }


        private void OnRegletEndedDragging(GameObject reglet)
        {
            if (reglet != null)
            {
                foreach (var r in _selectedReglets)
                {
                    // After a drag, each reglet goes back to the parent for its size; outside
                    // hierarchy mode this is _regletsParent.
                    if (r != null && (reglet != r))
                    {
                        r.transform.SetParent(RegletParentFor(r));
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the parent a piece belongs under: in hierarchy mode, the container for 1, 10,
        /// 100 or 1000 pieces when that container is assigned; in every other case, including 2, 5
        /// and 9 pieces or a missing container, _regletsParent.
        /// </summary>
        private Transform RegletParentFor(Reglet r)
        {
            if (_regletsHierarchy)
            {
                switch (r.Type)
                {
                    case Reglet.Types.Reglet1:
                        if (_regletsUnitParent != null) return _regletsUnitParent;
                        break;
                    case Reglet.Types.Reglet10:
                        if (_regletsDecensParent != null) return _regletsDecensParent;
                        break;
                    case Reglet.Types.Reglet100:
                        if (_regletsCentsParent != null) return _regletsCentsParent;
                        break;
                    case Reglet.Types.Reglet1000:
                        if (_regletsThousandsParent != null) return _regletsThousandsParent;
                        break;
                }
            }

            return _regletsParent;
        }

        /// <summary>
        /// Adds the piece only once, even if the select event repeats. In blur mode each selection
        /// toggles the fade, so selecting a faded piece brings it back to full alpha and the other
        /// way round.
        /// </summary>
        private void OnRegletIsSelected(Reglet reglet)
        {
            if (!_selectedReglets.Contains(reglet))
            {
                _selectedReglets.Add(reglet);
            }


            if (_blurIsteadOfDelete)
            {
                reglet.BluredReglet = !reglet.BluredReglet;
                reglet.ImageReglet.color = new Color(reglet.ImageReglet.color.r, reglet.ImageReglet.color.g,
                    reglet.ImageReglet.color.b, reglet.BluredReglet ? 0.5f : 1);
            }

            ManageButtons();
        }

        /// <summary>
        /// Destroy handler attached at creation, so a piece removed by any path drops out of
        /// _regletsInstantiated and CountInstantiatedRegletsValues stops counting it.
        /// </summary>
        private void OnRegletIsDestroyedDeleteList(Reglet reglet)
        {
            _regletsInstantiated.Remove(reglet.gameObject);
        }

        /// <summary>
        /// Recounts the selection by type on every call, then derives each button's state. Example
        /// with nothing locked and all flags on: ten units and three tens selected enables join
        /// (ten units), break (tens present), rotate (no hundreds or thousands) and delete. Adding
        /// one hundred turns rotate off. Join needs ten pieces of one type, not ten pieces in
        /// total, and thousands do not count toward join.
        /// </summary>
        private void ManageButtons()
        {
            _shortReglets = 0;
            _longReglets = 0;
            _hundredsReglets = 0;
            _thousandsReglets = 0;
            foreach (var reglet in _selectedReglets)
            {
                switch (reglet.Type)
                {
                    case Reglet.Types.Reglet1:
                        _shortReglets++;
                        break;
                    case Reglet.Types.Reglet10:
                        _longReglets++;
                        break;
                    case Reglet.Types.Reglet100:
                        _hundredsReglets++;
                        break;
                    case Reglet.Types.Reglet1000:
                        _thousandsReglets++;
                        break;
                }
            }

            if (_joinButton != null)
            {
                _joinButton.interactable = (_shortReglets >= 10 || _longReglets >= 10 ||
                                            _hundredsReglets >= 10) && (!_lockedActions && _joinButtonActivated);
            }

            if (_displacementButton != null)
            {
                _displacementButton.interactable =
                    (_longReglets > 0 || _hundredsReglets > 0 || _thousandsReglets > 0) &&
                    (!_lockedActions && _isDisplacementAble && _pullApartButtonActivated);
            }

            if (_rotateButton != null)
            {
                _rotateButton.interactable = !_lockedActions && (_selectedReglets.Count > 0) && _isRototationActived &&
                                             _rotateButtonActivated && (_hundredsReglets == 0) &&
                                             _thousandsReglets == 0;
            }

            if (_removeButton != null)
            {
                _removeButton.interactable =
                    !_lockedActions && _selectedReglets.Count > 0 && _removeButtonActivated;
            }

            // Reapplies the LimitUnitUsage rule to the spawn buttons on every refresh.
            for (int i = 0; i < _regletSpawnButtonImages.Length; i++)
            {
                _regletSpawnButtonImages[i].interactable =
                    _numberOfDifferentReglets >= i + 1;
            }
        }

        /// <summary>
        /// Mirror of OnRegletIsSelected: removes the piece if it is present, toggles the fade in
        /// blur mode, and refreshes the buttons.
        /// </summary>
        private void OnRegletIsDeselected(Reglet reglet)
        {
            if (_selectedReglets.Contains(reglet))
            {
                _selectedReglets.Remove(reglet);
            }

            if (_blurIsteadOfDelete)
            {
                reglet.BluredReglet = !reglet.BluredReglet;
                reglet.ImageReglet.color = new Color(reglet.ImageReglet.color.r, reglet.ImageReglet.color.g,
                    reglet.ImageReglet.color.b, reglet.BluredReglet ? 0.5f : 1);
            }

            ManageButtons();
        }

        /// <summary>
        /// Entry point for drag-to-create buttons. It is blocked when pieces or actions are locked
        /// and, with _enableDragOnExit set, unless the drag window is open. The new piece is armed
        /// for dragging and selected.
        /// </summary>
        public void CreateReglet(int regletType)
        {
          
            if (_isRegletLocked  || _lockedActions)
                return;
            if (_enableDragOnExit && !_onButtonDrag)
                return;
            CreateReglet(regletType, true, null, true);
        }

        /// <summary>
        /// Applies the same gates as CreateReglet, then reports the new piece through
        /// OnRegletCreatedByClick; the reported value is null when the type is above the limit.
        /// </summary>
        public void CreateRegletByClick(int regletType)
        {
            if (_isRegletLocked || _lockedActions)
                return;
            if (_enableDragOnExit && !_onButtonDrag)
                return;
            var r = CreateReglet(regletType, true, null, true);
            OnRegletCreatedByClick?.Invoke(r);
        }


        /// <summary>
        /// Creates a piece for code-driven setups. It does not arm a drag or select the piece, is
        /// not blocked by the lock flags, and is placed at positon or, when that is null, under the
        /// mouse.
        /// </summary>
        public Reglet CreateRegletExplicit(int regletType, bool prePointerDown = true, Vector3? positon = null,
            bool autoselect = true)
        {
            return CreateReglet(regletType, false, positon, false);
        }

        public Reglet CreateRegletExplicit(Reglet.Types regletType, bool prePointerDown = true, Vector3? positon = null,
            bool autoselect = true) => CreateRegletExplicit((int)regletType, prePointerDown, positon, autoselect);


        /// <summary>
        /// Shared creation path. The selection is cleared first, then regletType is checked against
        /// _numberOfDifferentReglets. With the limit at 3, indices 0 (unit), 1 (ten) and 2
        /// (hundred) are built, while 3 and the 5, 2 and 9 pieces at indices 4, 5 and 6 return
        /// null. Every piece that is built is renamed, recoloured, subscribed to, positioned and
        /// counted in the same order.
        /// </summary>
        private Reglet CreateReglet(int regletType, bool prePointerDown = true, Vector3? position = null,
            bool autoSelect = true)
        {
            DeselectAll();
            if (regletType + 1 > _numberOfDifferentReglets)
            {
                return null;
            }

            Reglet newReglet = null;
            switch (regletType)
            {
                case 0:
                    if (!_regletsHierarchy || _regletsDecensParent == null)
                    {
                        newReglet = Instantiate(_shortRegletPrefab, _regletsParent);
                    }
                    else
                    {
                        newReglet = Instantiate(_shortRegletPrefab, _regletsUnitParent);
                    }

                    newReglet.Type = Reglet.Types.Reglet1;
                    newReglet.AnimationVertical = false;
                    newReglet.gameObject.SetActive(true);
                    break;
                case 1:
                    if (!_regletsHierarchy || _regletsDecensParent == null)
                    {
                        newReglet = Instantiate(_longRegletPrefab, _regletsParent);
                    }
                    else
                    {
                        newReglet = Instantiate(_longRegletPrefab, _regletsDecensParent);
                    }

                    newReglet.Type = Reglet.Types.Reglet10;
                    newReglet.AnimationVertical = true;
                    newReglet.gameObject.SetActive(true);
                    newReglet.name = "Long_Reglet_";
                    break;
                case 2:

                    if (!_regletsHierarchy || _regletsCentsParent == null)
                    {
                        newReglet = Instantiate(_hundredsRegletPrefab, _regletsParent);
                    }
                    else
                    {
                        newReglet = Instantiate(_hundredsRegletPrefab, _regletsCentsParent);
                    }

                    newReglet.Type = Reglet.Types.Reglet100;
                    newReglet.AnimationVertical = false;
                    newReglet.gameObject.SetActive(true);
                    // Hundreds and thousands created for a drag are passed to the snap validator's
                    // CheckMaxNumberOfReglets; pieces created from code skip that call.
                    if (prePointerDown)
                    {
                        _regletSnapValidator.CheckMaxNumberOfReglets(newReglet);
                    }

                    break;

                case 3:

                    if (!_regletsHierarchy || _regletsCentsParent == null)
                    {
                        newReglet = Instantiate(_thousandsRegletPrefab, _regletsParent);
                    }
                    else
                    {
                        newReglet = Instantiate(_thousandsRegletPrefab, _regletsThousandsParent);
                    }

                    newReglet.Type = Reglet.Types.Reglet1000;
                    newReglet.AnimationVertical = false;
                    newReglet.gameObject.SetActive(true);
                    if (prePointerDown)
                    {
                        _regletSnapValidator.CheckMaxNumberOfReglets(newReglet);
                    }

                    break;
                case 5:
                    newReglet = Instantiate(_reglet2Prefab, _regletsParent);
                    newReglet.Type = Reglet.Types.Reglet2;
                    newReglet.AnimationVertical = false;

                    newReglet.gameObject.SetActive(true);
                    break;

                case 4:
                    newReglet = Instantiate(_reglet5Prefab, _regletsParent);
                    newReglet.Type = Reglet.Types.Reglet5;
                    newReglet.AnimationVertical = false;
                    newReglet.gameObject.SetActive(true);
                    break;

                case 6:
                    newReglet = Instantiate(_reglet9Prefab, _regletsParent);
                    newReglet.Type = Reglet.Types.Reglet9;
                    newReglet.AnimationVertical = false;
                    newReglet.gameObject.SetActive(true);
                    break;

                // Reached only for indices from 7 upward, and only when the limit allows them;
                // such indices build a unit piece.
                default:
                    newReglet = Instantiate(_shortRegletPrefab, _regletsParent);
                    newReglet.Type = Reglet.Types.Reglet1;
                    newReglet.AnimationVertical = false;
                    newReglet.gameObject.SetActive(true);
                    break;
            }

            // The name combines the type with the current count and replaces any name set in the
            // switch; for example, a ten created while _nReglets is 3 becomes "Reglet10_3".
            newReglet.LinkToWidget(this);
            newReglet.name = newReglet.Type + "_" + _nReglets;

            ChangeColorReglet(newReglet);
            var draggableGameObject = newReglet.GetComponent<DraggableGameObject>();
            // When the piece reports its destruction, this lambda unhooks the widget's handlers so
            // the widget is not called back for a dead piece. It captures the draggableGameObject
            // fetched just above.
            newReglet.OnDestroyEvent += (g) =>
            {
                draggableGameObject.OnDragStartEvent -= OnRegletStartDragging;
                newReglet.OnSelectEvent -= OnRegletIsSelected;
                newReglet.OnDeselectEvent -= OnRegletIsDeselected;
                draggableGameObject.OnDraggAnimationEffectEndEvent -= OnRegletEndedDragging;
            };

            newReglet.OnDestroyEvent += OnRegletIsDestroyedDeleteList;


            // Without an explicit position the piece appears under the mouse; the z of the new
            // instance is kept so that it stays on its own depth plane.
            Vector3 consumedPosition = new Vector3();
            if (position == null)
            {
                consumedPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            else
            {
                consumedPosition = position.Value;
            }

            consumedPosition.z = newReglet.transform.position.z;
            newReglet.transform.position = consumedPosition;

            // The handlers are attached before the Select call below; otherwise the auto-selection
            // would not reach OnRegletIsSelected, and the piece would be missing from
            // _selectedReglets and from the button states.
            draggableGameObject.OnDragStartEvent += OnRegletStartDragging;
            newReglet.OnSelectEvent += OnRegletIsSelected;
            newReglet.OnDeselectEvent += OnRegletIsDeselected;
            draggableGameObject.OnDraggAnimationEffectEndEvent += OnRegletEndedDragging;

            if (prePointerDown)
            {
                draggableGameObject.PrePointerDown();
            }

            if (autoSelect)
            {
                newReglet.Select();
            }

            // As the last sibling, the piece is drawn on top of the other children of its parent
            // in UI ordering.
            newReglet.transform.SetAsLastSibling();
            _nReglets++;
            OnRegletIsCreated?.Invoke(newReglet);
            OnRegletsModified?.Invoke();
            _regletsInstantiated.Add(newReglet.gameObject);

            // While the manipulative zone controller exists and its GameObject is active,
            // automatic deletion is switched off for the new piece.
            if ((ManipulativeZoneController.Instance != null) &&
                ManipulativeZoneController.Instance.gameObject.activeSelf)
            {
                newReglet.GetDraggableGameObject.IsAutomaticDelete = false;
            }

            return newReglet;
        }

        /// <summary>
        /// Creates a piece at the next slot of a spawn grid instead of at the mouse, and only while
        /// _isCreated is false. After each creation the anchor moves on, and _regletsClickSpawned
        /// counts how many pieces the current column holds.
        /// </summary>
        public void CreateRegletOnClick(int regletType)
        {
            if (!_isCreated)
            {
                DeselectAll();
                _onButtonDrag = true;
                if (regletType + 1 > _numberOfDifferentReglets)
                {
                    return;
                }

                Reglet newReglet = null;
                switch (regletType)
                {
                    case 0:
                        if (!_regletsHierarchy || _regletsUnitParent == null)
                        {
                            newReglet = Instantiate(_shortRegletPrefab, _regletsParent);
                        }
                        else
                        {
                            newReglet = Instantiate(_shortRegletPrefab, _regletsUnitParent);
                        }

                        newReglet.Type = Reglet.Types.Reglet1;
                        newReglet.AnimationVertical = false;
                        newReglet.gameObject.SetActive(true);
                        break;
                    case 1:
                        if (!_regletsHierarchy || _regletsDecensParent == null)
                        {
                            newReglet = Instantiate(_longRegletPrefab, _regletsParent);
                        }
                        else
                        {
                            newReglet = Instantiate(_longRegletPrefab, _regletsDecensParent);
                        }

                        newReglet.Type = Reglet.Types.Reglet10;
                        newReglet.AnimationVertical = true;
                        newReglet.gameObject.SetActive(true);
                        newReglet.name = "Long_Reglet_";
                        break;
                    case 2:

                        if (!_regletsHierarchy || _regletsCentsParent == null)
                        {
                            newReglet = Instantiate(_hundredsRegletPrefab, _regletsParent);
                        }
                        else
                        {
                            newReglet = Instantiate(_hundredsRegletPrefab, _regletsCentsParent);
                        }

                        newReglet.Type = Reglet.Types.Reglet100;
                        newReglet.AnimationVertical = false;
                        newReglet.gameObject.SetActive(true);
                        break;

                    case 3:

                        if (!_regletsHierarchy || _regletsCentsParent == null)
                        {
                            newReglet = Instantiate(_thousandsRegletPrefab, _regletsParent);
                        }
                        else
                        {
                            newReglet = Instantiate(_thousandsRegletPrefab, _regletsThousandsParent);
                        }

                        newReglet.Type = Reglet.Types.Reglet1000;
                        newReglet.AnimationVertical = false;
                        newReglet.gameObject.SetActive(true);
                        break;

                    case 5:
                        newReglet = Instantiate(_reglet2Prefab, _regletsParent);
                        newReglet.Type = Reglet.Types.Reglet2;
                        newReglet.AnimationVertical = false;
                        newReglet.gameObject.SetActive(true);
                        break;

                    case 4:
                        newReglet = Instantiate(_reglet5Prefab, _regletsParent);
                        newReglet.Type = Reglet.Types.Reglet5;
                        newReglet.AnimationVertical = false;
                        newReglet.gameObject.SetActive(true);
                        break;

                    case 6:
                        newReglet = Instantiate(_reglet9Prefab, _regletsParent);
                        newReglet.Type = Reglet.Types.Reglet9;
                        newReglet.AnimationVertical = false;
                        newReglet.gameObject.SetActive(true);
                        break;

                    default:
                        newReglet = Instantiate(_shortRegletPrefab, _regletsParent);
                        newReglet.Type = Reglet.Types.Reglet1;
                        newReglet.AnimationVertical = false;
                        newReglet.gameObject.SetActive(true);
                        break;
                }

                newReglet.LinkToWidget(this);
                newReglet.name = newReglet.Type + "_" + _nReglets;
                ChangeColorReglet(newReglet);
                var draggableGameObject = newReglet.GetComponent<DraggableGameObject>();
                newReglet.OnDestroyEvent += (g) =>
                {
                    draggableGameObject.OnDragStartEvent -= OnRegletStartDragging;
                    newReglet.OnSelectEvent -= OnRegletIsSelected;
                    newReglet.OnDeselectEvent -= OnRegletIsDeselected;
                    draggableGameObject.OnDraggAnimationEffectEndEvent -= OnRegletEndedDragging;
                };

                newReglet.OnDestroyEvent += OnRegletIsDestroyedDeleteList;

                // Grid stepping, traced with the anchor at (0, 0), a right-top x of 2 and no
                // earlier spawns: this piece goes to (0, 0). Since x is still inside the bound,
                // the anchor moves 0.4 to the right, and with fewer than 10 spawns it also moves
                // 0.4 down, so the next slot is (0.4, -0.4). Once x passes the right bound, the
                // anchor goes back to _initialPositionRegletPos.
                newReglet.transform.position = _instatiateRegletPos.position;
                if (_instatiateRegletPos.position.x <= _rightTopLateralCreationPosition.position.x)
                {
                    _instatiateRegletPos.position += new Vector3(0.4f, 0, 0);
                }
                else
                {
                    _instatiateRegletPos.position = _initialPositionRegletPos;
                    _initialPositionRegletPos = _instatiateRegletPos.position;
                }

                // After ten counted spawns the column restarts 0.4 to the right of the current
                // column start and the counter resets; the counter itself is incremented at the
                // end of the method.
                if (_regletsClickSpawned < 10)
                {
                    _instatiateRegletPos.position -= new Vector3(0, 0.4f, 0);
                }
                else
                {
                    _instatiateRegletPos.position = _initialPositionRegletPos + new Vector3(0.4f, 0f, 0);
                    _initialPositionRegletPos = _instatiateRegletPos.position;
                    _regletsClickSpawned = 0;
                }

                draggableGameObject.OnDragStartEvent += OnRegletStartDragging;
                newReglet.OnSelectEvent += OnRegletIsSelected;
                newReglet.OnDeselectEvent += OnRegletIsDeselected;
                draggableGameObject.OnDraggAnimationEffectEndEvent += OnRegletEndedDragging;
                newReglet.transform.SetAsLastSibling();
                _nReglets++;
                if (OnRegletIsCreated is not null)
                {
                    OnRegletIsCreated(newReglet);
                }

                if (OnRegletsModified is not null)
                {
                    OnRegletsModified();
                }

                _regletsInstantiated.Add(newReglet.gameObject);

                if ((ManipulativeZoneController.Instance != null) &&
                    ManipulativeZoneController.Instance.gameObject.activeSelf)
                {
                    newReglet.GetDraggableGameObject.IsAutomaticDelete = false;
                }
            }

            _regletsClickSpawned++;

            _onButtonDrag = false;
        }

        public void ResetCreation()
        {
            _isCreated = false;
        }

        /// <summary>
        /// Splits each selected ten, hundred or thousand into ten pieces of the next smaller type
        /// and destroys the original; units and the 2, 5 and 9 pieces stay selected.
        /// OnRegletIsDisplaced is raised for every qualifying piece before any splitting starts.
        /// </summary>
        public void PullApartReglets()
        {
            if (_isRegletLocked || _lockedActions || !_isDisplacementAble)
                return;

            // The pieces are collected into a separate list because CreateReglet calls
            // DeselectAll, which clears _selectedReglets; walking the selection itself while
            // creating pieces would change the list in the middle of the loop.
            List<Reglet> disabledReglets = new List<Reglet>();
            foreach (var reglet in _selectedReglets)
            {
                if (reglet.Type == Reglet.Types.Reglet10)
                {
                    disabledReglets.Add(reglet);
                    if (OnRegletIsDisplaced is not null)
                    {
                        OnRegletIsDisplaced(reglet);
                    }
                }
                else if (reglet.Type == Reglet.Types.Reglet100)
                {
                    disabledReglets.Add(reglet);
                    if (OnRegletIsDisplaced is not null)
                    {
                        OnRegletIsDisplaced(reglet);
                    }
                }
                else if (reglet.Type == Reglet.Types.Reglet1000)
                {
                    disabledReglets.Add(reglet);
                    if (OnRegletIsDisplaced is not null)
                    {
                        OnRegletIsDisplaced(reglet);
                    }

                }
            }

            Vector3[] positions = new Vector3[((disabledReglets.Count) * 10)];
            Reglet[] instatiatedReglet = new Reglet[((disabledReglets.Count) * 10)];
            int instatiateRegletCounter = 0;
            foreach (var reglet in disabledReglets)
            {
                _selectedReglets.Remove(reglet);

                int axisValue = reglet.AnimationVertical == true ? 1 : 0;
                RectTransform regletsRectTransform = reglet.gameObject.GetComponent<RectTransform>();
                Vector2 regletSize = regletsRectTransform.sizeDelta;
                float initialX = 0;
                float initialY = 0;

                Vector3 bottomLeftPosition =
                    reglet.transform.parent.InverseTransformPoint(_leftBottomLateralCreationPosition.position);

                Vector3 topRightPosition =
                    reglet.transform.parent.InverseTransformPoint(_rightTopLateralCreationPosition.position);


                // Pushes the piece back inside the lateral bounds. Example with the left bound at
                // x = -200, the piece at x = -250 and a width of 100: x becomes -250 + 50 + 50 =
                // -150. The y axis is handled the same way against the bottom and top bounds.
                Vector3 regletBeforeChangePosition = regletsRectTransform.localPosition;
                if (regletsRectTransform.localPosition.x <= bottomLeftPosition.x)
                {
                    regletBeforeChangePosition.x += Mathf.Abs(bottomLeftPosition.x - regletBeforeChangePosition.x) +
                                                    regletSize.x / 2;
                }
                else if (regletsRectTransform.localPosition.x >= topRightPosition.x)
                {
                    regletBeforeChangePosition.x -= Mathf.Abs(topRightPosition.x - regletBeforeChangePosition.x) +
                                                    regletSize.x / 2;
                }

                if (regletsRectTransform.localPosition.y <= bottomLeftPosition.y)
                {
                    regletBeforeChangePosition.y += Mathf.Abs(bottomLeftPosition.y - regletBeforeChangePosition.y) +
                                                    regletSize.y / 2;
                }
                else if (regletsRectTransform.localPosition.y >= topRightPosition.y)
                {
                    regletBeforeChangePosition.y -= Mathf.Abs(topRightPosition.y - regletBeforeChangePosition.y) +
                                                    regletSize.y / 2;
                }

                regletsRectTransform.localPosition = regletBeforeChangePosition;

                // axisValue chooses the layout direction: 0 (horizontal) starts at the piece's
                // left edge in x, and 1 (vertical) starts at its bottom edge in y.
                initialX = regletsRectTransform.localPosition.x - (1 - (axisValue)) * regletSize.x / 2;
                initialY = regletsRectTransform.localPosition.y - (axisValue) * regletSize.y / 2;
                for (int i = 0; i < 10; i++)
                {
                    // Thousands are split through CreateRegletOnClick(2), so the ten hundreds land
                    // on the click-spawn grid and are not recorded in the arrays here.
                    if (reglet.Type == Reglet.Types.Reglet1000)
                    {
                        CreateRegletOnClick(2);
                    }
                    else
                    {
                        Debug.Log("Create new Reglet");
                        Vector3 position = new Vector2();
                        // (int)Type - 1 is used as the CreateReglet index of the next smaller
                        // piece. The child starts at the parent's world position and is then moved
                        // in local space.
                        instatiatedReglet[instatiateRegletCounter] = CreateReglet((int)reglet.Type - 1, false,
                            reglet.transform.position);
                        instatiatedReglet[instatiateRegletCounter].GetComponent<DraggableGameObject>().IsDragEnabled =
                            !_fixedPositionsScene;
                        RectTransform rect = instatiatedReglet[instatiateRegletCounter].gameObject
                            .GetComponent<RectTransform>();
                        Vector2 size = rect.sizeDelta;
                        // A Lerp with t equal to 0 or 1 simply picks one of two values. Along the
                        // layout axis the child goes to the start edge + half its size + i × size
                        // × _regletSpawnOffset; on the other axis it keeps the parent's
                        // coordinate. Horizontal example with a parent 100 wide at x = 0, a child
                        // 10 wide and an offset of 1: initialX = -50, so the children sit at -45,
                        // -35, …, 45.
                        position.x = Mathf.Lerp(regletsRectTransform.localPosition.x,
                            initialX + size.x / 2 + (i * size.x * _regletSpawnOffset),
                            (1 - (axisValue)));
                        position.y = Mathf.Lerp(regletsRectTransform.localPosition.y,
                            initialY + size.y / 2 + (i * size.y * _regletSpawnOffset),
                            (axisValue));
                        Debug.Log(position);
                        positions[instatiateRegletCounter] = position;
                        instatiatedReglet[instatiateRegletCounter].transform.localPosition = position;
                        instatiateRegletCounter++;
                    }
                }

                // The original is removed only after its children exist; in blur mode it just
                // fades.
                DestroyReglet(reglet);
            }
        }

        /// <summary>
        /// Groups selected pieces that are still IsAble by type and merges every full set of ten
        /// into one piece of the next type; leftovers stay selected. For example, 23 selected units
        /// give two merges and leave 3 units.
        /// </summary>
        public virtual void JoinReglets()
        {
            if (_isRegletLocked || _lockedActions)
                return;

            Reglet[] joinedReglets = null;
            float maxX = 0;
            float minX = 0;
            float maxY = 0;
            float minY = 0;

            List<List<Reglet>> validReglets = new List<List<Reglet>>();
            {
                for (int i = 0; i < _numberOfDifferentReglets - 1; i++)
                {
                    validReglets.Add(new List<Reglet>());
                }
            } //Esto es para crear capacidad y poder acceder a cierto indice y aumentar las listas agregando referencias de reglets válidos para el join

            // A type can join only when the next type is allowed: units need a limit above 1, tens
            // above 2, hundreds above 3. Each list is indexed by (int)reglet.Type, the same
            // integer CreateReglet takes as regletType.
            foreach (var reglet in _selectedReglets)
            {
                if (reglet.Type == Reglet.Types.Reglet1 && reglet.IsAble && _numberOfDifferentReglets > 1)
                {
                    validReglets[(int)reglet.Type].Add(reglet);
                }
                else if (reglet.Type == Reglet.Types.Reglet10 && reglet.IsAble && _numberOfDifferentReglets > 2)
                {
                    validReglets[(int)reglet.Type].Add(reglet);
                }
                else if (reglet.Type == Reglet.Types.Reglet100 && reglet.IsAble && _numberOfDifferentReglets > 3)
                {
                    validReglets[(int)reglet.Type].Add(reglet);
                }
            }

            for (int k = 0; k < _numberOfDifferentReglets - 1; k++)
            {
                int validRegletsCount = validReglets[k].Count;
                if (validRegletsCount >= 10)
                {
                    for (int iterate = 0; iterate < validRegletsCount / 10; iterate++)
                    {
                        // Each piece in the group is marked not IsAble and made undraggable, so
                        // neither a second JoinReglets call nor a drag can claim it while the
                        // merge animates.
                        joinedReglets = new Reglet[10];

                        // Zero stands for "not yet set" for the four bounds, which are reset for
                        // each group of ten.
                        minX = maxX = minY = maxY = 0;
                        for (int i = 0; i < 10; i++)
                        {
                            Reglet reglet = validReglets[k][(iterate * 10) + i];
                            reglet.IsAble = false;

                            if (minX is 0 || reglet.transform.position.x < minX)
                            {
                                minX = reglet.transform.position.x;
                            }

                            if (maxX is 0 || reglet.transform.position.x > maxX)
                            {
                                maxX = reglet.transform.position.x;
                            }

                            if (minY is 0 || reglet.transform.position.y < minY)
                            {
                                minY = reglet.transform.position.y;
                            }

                            if (maxY is 0 || reglet.transform.position.y > maxY)
                            {
                                maxY = reglet.transform.position.y;
                            }

                            reglet.GetComponent<DraggableGameObject>().IsDragEnabled = false;
                            joinedReglets[i] = reglet;
                        }

                        // The target is the centre of the group's bounding box: x from 1 to 3 and
                        // y from 2 to 6 give (2, 4). Each group starts its own coroutine, so
                        // several merges can animate at once.
                        Vector2 targetPosition =
                            new Vector2(((maxX - minX) / 2) + minX, ((maxY - minY) / 2) + minY);

                        float t = 0.5f; //Overrideable del tiempo (Podría ser una cosntante en su defecto)
                        StartCoroutine(JoinCoroutine(joinedReglets, targetPosition, t));
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the colour mode and repaints the pieces. In hierarchy mode, only children of
        /// _regletsParent tagged "reglet" are repainted there, plus every child of the unit, tens
        /// and hundreds containers; the thousands container is not walked.
        /// </summary>
        public void SwitchColorModeReglets()
        {
            _regletColorSwitch = !_regletColorSwitch;
            if (!_regletsHierarchy)
            {
                foreach (Transform child in _regletsParent)
                {
                    Reglet reglet = child.GetComponent<Reglet>();
                    if (reglet)
                        ChangeColorReglet(reglet);
                }
            }
            else
            {
                foreach (Transform child in _regletsParent)
                {
                    if (child.tag == "reglet")
                    {
                        Reglet reglet = child.GetComponent<Reglet>();
                        ChangeColorReglet(reglet);
                    }
                }

                foreach (Transform child in _regletsUnitParent)
                {
                    Reglet reglet = child.GetComponent<Reglet>();
                    ChangeColorReglet(reglet);
                }

                foreach (Transform child in _regletsDecensParent)
                {
                    Reglet reglet = child.GetComponent<Reglet>();
                    ChangeColorReglet(reglet);
                }

                foreach (Transform child in _regletsCentsParent)
                {
                    Reglet reglet = child.GetComponent<Reglet>();
                    ChangeColorReglet(reglet);
                }
            }
        }

        /// <summary>
        /// Only units, tens and hundreds are recoloured; other types and pieces without an image
        /// keep their colour, and nothing changes while _colorChangeEnabled is false.
        /// </summary>
        private void ChangeColorReglet(Reglet relget)
        {
            if (relget.ImageReglet == null || !_colorChangeEnabled)
                return;
            switch (relget.Type)
            {
                case Reglet.Types.Reglet1:
                    relget.ImageReglet.color = _regletColorSwitch ? _unitRegletColoredImage : _unitRegletNormalImage;
                    break;

                case Reglet.Types.Reglet10:
                    relget.ImageReglet.color = _regletColorSwitch ? _tensRegletColoredImage : _tensRegletNormalImage;
                    break;

                case Reglet.Types.Reglet100:
                    relget.ImageReglet.color =
                        _regletColorSwitch ? _hundredsRegletColoredImage : _hundredsRegletNormalImage;
                    break;
            }
        }

        /// <summary>
        /// Deletion order: notify listeners, detach the selection handlers, let the snap validator
        /// drop the piece, remove it from _regletsInstantiated, then Destroy it and decrement
        /// _nReglets. Unity defers Destroy until the end of the frame, so the piece still exists
        /// for the rest of the current one.
        /// </summary>
        public void DestroyReglet(Reglet reglet)
        {
            if (!_blurIsteadOfDelete)
            {
                if (OnRegletIsDestroyed is not null)
                {
                    OnRegletIsDestroyed(reglet);
                }

                reglet.OnSelectEvent -= OnRegletIsSelected;
                reglet.OnDeselectEvent -= OnRegletIsDeselected;

                _regletSnapValidator.DestroyReglet(reglet);

                if (_regletsInstantiated.Contains(reglet.gameObject))
                {
                    _regletsInstantiated.Remove(reglet.gameObject);
                }

                Destroy(reglet.gameObject);
                _nReglets--;
            }
            else
            {
                reglet.BluredReglet = true;
                reglet.ImageReglet.color = new Color(reglet.ImageReglet.color.r,
                    reglet.ImageReglet.color.g, reglet.ImageReglet.color.b,
                    0.5f);
            }
        }

        /// <summary>
        /// The coroutine starts only while this GameObject is active, because a coroutine cannot
        /// start on an inactive object. StartCoroutine runs it up to its first yield immediately,
        /// so the selection is already cleared when ManageButtons runs here.
        /// </summary>
        public void DestroyReglets()
        {
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(DestroyRegletsCoroutine());
            }

            ManageButtons();
        }

        /// <summary>
        /// Button handler: does the same as DestroyReglets, but does nothing while actions are
        /// locked.
        /// </summary>
        public void DestroyRegletsButtonFunction()
        {
            if (_lockedActions)
                return;
            StartCoroutine(DestroyRegletsCoroutine());
            ManageButtons();
        }

        /// <summary>
        /// Destroys every direct child of _regletsParent that has a Reglet component, without going
        /// through DestroyReglet.
        /// </summary>
        public void DestroyInstantiatedReglets()
        {
            GameObject child = null;
            for (int i = 0; i < _regletsParent.childCount; i++)
            {
                child = _regletsParent.GetChild(i).gameObject;
                if ((child.GetComponent<Reglet>() != null))
                {
                    Destroy(child);
                }
            }
        }

        /// <summary>
        /// Trash drop: deletes the selection only if ReadyToRemove has set the flag, then clears
        /// the flag and plays the trash sound.
        /// </summary>
        public void DeleteDraggedReglets()
        {
            if (_readyToRemove)
            {
                DestroyReglets();
                _readyToRemove = false;
                SoundManager.Instance.PlaySoundEffect(_trashSoundEffect, 1, true);
            }
        }

        /// <summary>
        /// Entering the trash zone shrinks every selected piece that is being dragged to half scale
        /// and widens its collider by 2.2. ExitRemoveZone scales such pieces to 1.075 and
        /// multiplies the collider by 0.45, which brings it back to 0.99 of its original size.
        /// </summary>
        public void ReadyToRemove()
        {
            _trashAnimator.SetBool("enable", true);
            foreach (var reglet in _selectedReglets)
            {
                if (reglet != null && reglet.GetComponent<DraggableGameObject>().IsDragging)
                {
                    reglet.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                    reglet.GetComponent<BoxCollider2D>().size *= 2.2f;
                }
            }

            _readyToRemove = true;
        }

        public void ExitRemoveZone()
        {
            _trashAnimator.SetBool("enable", false);
            foreach (var reglet in _selectedReglets)
            {
                if (reglet != null && reglet.GetComponent<DraggableGameObject>().IsDragging)
                {
                    reglet.transform.localScale = new Vector3(1.075f, 1.075f, 1.075f);
                    reglet.GetComponent<BoxCollider2D>().size *= 0.45f;
                }
            }

            _readyToRemove = false;
        }


        /// <summary>
        /// Returns without deleting while pieces are locked or IsAbleToAction is false. The wait
        /// before OnRegletsModified lets Unity carry out the deferred Destroy calls, so listeners
        /// see the board without the removed pieces.
        /// </summary>
        private IEnumerator DestroyRegletsCoroutine()
        {
            if (_isRegletLocked)
                yield break;
            if (!IsAbleToAction)
                yield break;

            foreach (var reglet in _selectedReglets)
            {
                if (reglet != null)
                {
                    DestroyReglet(reglet);
                }
            }

            DeselectAll();
            _selectedReglets.Clear();

            yield return new WaitForEndOfFrame();

            if (OnRegletsModified is not null)
            {
                OnRegletsModified();
            }
        }

        /// <summary>
        /// Null entries, left behind by destroyed pieces, are skipped; the list is cleared
        /// afterwards in every case and the buttons are refreshed.
        /// </summary>
        public void DeselectAll()
        {
            foreach (var reglet in _selectedReglets)
            {
                if (reglet != null)
                {
                    reglet.Deselect(false);
                }
            }

            _selectedReglets.Clear();
            ManageButtons();
        }

        /// <summary>
        /// Starts from an empty selection and selects every child. In hierarchy mode it walks the
        /// four type containers, then the children of _regletsParent from index 4 onward, skipping
        /// its first four children.
        /// </summary>
        private void SelectAllReglets()
        {
            DeselectAll();
            if (!_regletsHierarchy)
            {
                for (int i = 0; i < _regletsParent.childCount; i++)
                {
                    _regletsParent.GetChild(i).GetComponent<Reglet>().Select();
                }
            }
            else
            {
                for (int i = 0; i < _regletsUnitParent.childCount; i++)
                {
                    _regletsUnitParent.GetChild(i).GetComponent<Reglet>().Select();
                }

                for (int i = 0; i < _regletsDecensParent.childCount; i++)
                {
                    _regletsDecensParent.GetChild(i).GetComponent<Reglet>().Select();
                }

                for (int i = 0; i < _regletsCentsParent.childCount; i++)
                {
                    _regletsCentsParent.GetChild(i).GetComponent<Reglet>().Select();
                }

                for (int i = 0; i < _regletsThousandsParent.childCount; i++)
                {
                    _regletsThousandsParent.GetChild(i).GetComponent<Reglet>().Select();
                }

                if (_regletsParent.childCount > 3)
                {
                    for (int i = 4; i < _regletsParent.childCount; i++)
                    {
                        _regletsParent.GetChild(i).GetComponent<Reglet>().Select();
                    }
                }
            }
        }


        /// <summary>
        /// Moves pieces from their current local positions to positions over t seconds and counts
        /// itself in _nDisplacements while it runs, then raises OnRegletsModified and
        /// OnRegletIsSeparated.
        /// </summary>
        private IEnumerator
            DisplacementCoroutine(Reglet[] reglets, Vector3[] positions, float t = 0.5f) //t : "tiempo del proceso"
        {
            _nDisplacements++;

            float initialT = 0;
            Vector3[] initialPositions = new Vector3[reglets.Length];

            for (int i = 0; i < initialPositions.Length; i++)
            {
                initialPositions[i] = reglets[i].gameObject.transform.localPosition;
            }

            while (initialT <= t)
            {
                for (int i = 0; i < reglets.Length; i++)
                {
                    reglets[i].transform.localPosition =
                        Vector3.Lerp(initialPositions[i], positions[i], initialT / t);
                }

                initialT += Time.deltaTime;
                yield return null;
            }

            _nDisplacements--;
            if (OnRegletsModified is not null)
            {
                OnRegletsModified();
            }

            if (OnRegletIsSeparated is not null)
            {
                OnRegletIsSeparated();
            }

            yield return null;
        }

        /// <summary>
        /// Slides the ten pieces to targetPosition in world space, destroys them, and spawns one
        /// piece of the next type there, with dragging set by _fixedPositionsScene; _nJoins stays
        /// raised for the whole merge.
        /// </summary>
        private IEnumerator JoinCoroutine(Reglet[] reglets, Vector3 targetPosition, float t = 0.5f)
        {
            _nJoins++;

            float initialT = 0;
            // The type is read before the animation because the pieces are destroyed before the
            // new piece is created.
            int regletTypeToSpawn = (int)reglets[0].Type + 1;
            Vector3[] initialPositions = new Vector3[reglets.Length];
            for (int i = 0; i < initialPositions.Length; i++)
            {
                initialPositions[i] = reglets[i].gameObject.transform.position;
            }

            while (initialT <= t)
            {
                for (int i = 0; i < reglets.Length; i++)
                {
                    reglets[i].transform.position = Vector3.Lerp(initialPositions[i], targetPosition, initialT / t);
                }

                initialT += Time.deltaTime;
                yield return null;
            }

            for (int i = 0; i < reglets.Length; i++)
            {
                DestroyReglet(reglets[i]);
            }

            CreateReglet(regletTypeToSpawn, false, targetPosition).GetComponent<DraggableGameObject>().IsDragEnabled =
                !_fixedPositionsScene;
            _nJoins--;

            if (OnRegletsModified is not null)
            {
                OnRegletsModified();
            }
        }


        /// <summary>
        /// Locks every action for the whole turn and rotates each piece by subtracting
        /// rotationAngle from its Euler angles (with the 90 passed by Rotate, z goes from 0 to
        /// -90), then unlocks. If the coroutine is stopped early, the widget stays locked;
        /// DisactiveGadget handles that case.
        /// </summary>
        private IEnumerator RotateCoroutine(Reglet[] reglets, Vector3 rotationAngle, float t = 0.5f)
        {
            Lock();
            _nRotations++;
            float initialT = 0;
            Vector3[] initialRotations = new Vector3[reglets.Length];
            Vector3[] targetRotations = new Vector3[reglets.Length];
            for (int i = 0; i < initialRotations.Length; i++)
            {
                initialRotations[i] = reglets[i].transform.rotation.eulerAngles;
                targetRotations[i] = initialRotations[i] - rotationAngle;
            }

            while (initialT <= t)
            {
                for (int i = 0; i < reglets.Length; i++)
                {
                    reglets[i].transform.rotation =
                        Quaternion.Euler(Vector3.Lerp(initialRotations[i], targetRotations[i], initialT / t));
                }

                initialT += Time.deltaTime;
                yield return null;
            }

            // The loop's last step can stop short of 1, so each rotation is set to the exact
            // target before the piece is told that it rotated.
            for (int i = 0; i < reglets.Length; i++)
            {
                reglets[i].transform.rotation = Quaternion.Euler(targetRotations[i]);
                reglets[i].OnRegletIsRotated();
            }

            _nRotations--;
            Unlock();
        }

        public void ActiveGadget()
        {
        }

        /// <summary>
        /// Stops every running animation, unlocks if a rotation was cut off before it reached its
        /// own Unlock, zeroes the animation counters so that IsAbleToAction and Rotate work again,
        /// and deletes all pieces.
        /// </summary>
        public void DisactiveGadget()
        {
            StopAllCoroutines();
            if (_nRotations > 0)
            {
                Unlock();
            }

            _nRotations = 0;
            _nJoins = 0;
            _nDisplacements = 0;
            DestroyAllReglets();
        }

        /// <summary>
        /// Sets the delete button directly; the next ManageButtons call recomputes it from the
        /// selection and _removeButtonActivated.
        /// </summary>
        public void DeleteButtonState(bool active)
        {
            _removeButton.GetComponent<Button>().interactable = active;
        }

        public void Reset()
        {
            DestroyAllReglets();
        }

        #endregion

        #region Serialized Fields

        /// <summary>
        /// Prefabs that CreateReglet and CreateRegletOnClick instantiate, one per type; the 2, 5
        /// and 9 pieces are always created under _regletsParent.
        /// </summary>
        [SerializeField] private Reglet _longRegletPrefab = default;
        [SerializeField] private Reglet _shortRegletPrefab = default;
        [SerializeField] private Reglet _hundredsRegletPrefab = default;
        [SerializeField] private Reglet _thousandsRegletPrefab = default;
        [SerializeField] private Reglet _reglet2Prefab = default;
        [SerializeField] private Reglet _reglet5Prefab = default;
        [SerializeField] private Reglet _reglet9Prefab = default;

        [Required] [SerializeField] private GameObject _widgetRootGameObject = default;
        [Required] [SerializeField] private WidgetConfiguration _widgetConfiguration = default;
        /// <summary>
        /// Default container for pieces, and the one used for any type that has no container of its
        /// own.
        /// </summary>
        [SerializeField] private Transform _regletsParent = default;

        /// <summary>
        /// When true, pieces live under the per-type containers below, and SelectAllReglets and
        /// SwitchColorModeReglets walk those containers.
        /// </summary>
        [Header("Set true just to ordered hierachy Reglets")] [SerializeField]
        private bool _regletsHierarchy = default;

        [SerializeField] private Transform _regletsUnitParent = default;
        [SerializeField] private Transform _regletsDecensParent = default;
        [SerializeField] private Transform _regletsCentsParent = default;
        [SerializeField] private Transform _regletsThousandsParent = default;

        /// <summary>
        /// The current selection, kept up to date by the select and deselect handlers; join, pull
        /// apart, rotate and delete all act on it.
        /// </summary>
        [Space(10)] [SerializeField] public List<Reglet> _selectedReglets = new List<Reglet>();

        [Header("Drag Trash Components")] [SerializeField]
        private Animator _trashAnimator = default;

        [SerializeField] private AudioClip _trashSoundEffect = default;


        /// <summary>
        /// Running count of pieces: incremented on each creation, decremented on each real
        /// deletion, and reset by DestroyAllReglets; it also feeds the piece names.
        /// </summary>
        [SerializeField] private int _nReglets = 0;

        /// <summary>
        /// Number of displacement, rotation and join coroutines in flight; IsAbleToAction and
        /// Rotate read these counts.
        /// </summary>
        private int _nDisplacements = 0;
        private int _nRotations = 0;
        private int _nJoins = 0;

        /// <summary>
        /// Per-type counts of the current selection, rebuilt by ManageButtons on every call.
        /// </summary>
        private int _shortReglets = 0;
        private int _longReglets = 0;
        private int _hundredsReglets = 0;
        private int _thousandsReglets = 0;

        /// <summary>
        /// How many piece types may be created, counting from index 0; it also bounds the join
        /// lists and the spawn buttons.
        /// </summary>
        [Header("2: Up to Tens | 3: Up to Hundreds")] [SerializeField]
        private int _numberOfDifferentReglets = 3;

        [SerializeField] private bool _colorChangeEnabled = true;

        private bool _readyToRemove = false;
        [SerializeField] private bool _fixedPositionsScene = false;
        /// <summary>
        /// Spacing factor between split pieces: 1 places them edge to edge, and larger values leave
        /// gaps.
        /// </summary>
        [SerializeField] private float _regletSpawnOffset;
        private bool _joinButtonActivated = true;
        private bool _pullApartButtonActivated = true;
        private bool _rotateButtonActivated = true;
        private bool _removeButtonActivated = true;

        /// <summary>
        /// Gates Rotate and the rotate button; _isDisplacementAble does the same for
        /// PullApartReglets and the break button.
        /// </summary>
        [SerializeField] private bool _isRototationActived = true;
        [SerializeField] private bool _isDisplacementAble = true;

        /// <summary>
        /// GameObjects of the created pieces, summed by CountInstantiatedRegletsValues and updated
        /// by DestroyReglet and the destroy handler.
        /// </summary>
        [SerializeField] public List<GameObject> _regletsInstantiated;

        [SerializeField] private bool _blurIsteadOfDelete = false;
        [SerializeField] private Button[] _regletSpawnButtonImages;
        private bool _regletColorSwitch = false;

        [Header("Images for color change Button")] [SerializeField]
        private Color _unitRegletColoredImage;

        [SerializeField] private Color _unitRegletNormalImage;
        [SerializeField] private Color _tensRegletColoredImage;
        [SerializeField] private Color _tensRegletNormalImage;
        [SerializeField] private Color _hundredsRegletColoredImage;
        [SerializeField] private Color _hundredsRegletNormalImage;

        /// <summary>
        /// Buttons that Lock disables and Unlock re-enables.
        /// </summary>
        [SerializeField] private Button[] _creationButtons;
        private bool _onButtonDrag = false;

        /// <summary>
        /// When set, button-driven creation requires the drag window opened by EnableDragBool.
        /// </summary>
        [SerializeField] private bool _enableDragOnExit = false;

        [SerializeField] private Button _joinButton = default;
        [SerializeField] private Button _displacementButton = default;
        [SerializeField] private Button _removeButton = default;
        [SerializeField] private Button _rotateButton = default;
        [SerializeField] private FreeSelector _selector;

        [SerializeField] private Transform _leftBottomLateralCreationPosition = default;
        [SerializeField] private Transform _rightTopLateralCreationPosition = default;
        /// <summary>
        /// Moving anchor for the next click-spawned piece; CreateRegletOnClick advances it after
        /// each piece.
        /// </summary>
        public Transform _instatiateRegletPos;
        /// <summary>
        /// Start of the current click-spawn column; the anchor jumps back here when it passes the
        /// right bound.
        /// </summary>
        public Vector3 _initialPositionRegletPos;

        public event RegletDelegate OnRegletIsCreated;
        public event RegletDelegate OnRegletIsDestroyed;
        public event Reglet.RegletDelegate OnRegletIsDisplaced;
        public event Definitions.General.VoidDelegate OnRegletsModified;
        public event Definitions.General.VoidDelegate OnRegletIsSeparated;

        public event UnityAction<Reglet> OnRegletCreatedByClick;

        #endregion

        #region Private Fields

        /// <summary>
        /// Anchor position recorded in Awake and restored by DestroyAllReglets.
        /// </summary>
        private Vector3 _startPosition;
        private bool _isCreated;
        private bool _isRegletLocked;

        #endregion

        #region Action Lock

        /// <summary>
        /// Set by Lock, Unlock and IsLocked; it blocks CreateReglet, CreateRegletByClick, joins,
        /// pull apart and the delete button handler, and keeps the action buttons disabled.
        /// </summary>
        [SerializeField] private bool _lockedActions;

        #endregion

        [SerializeField] private RegletSnapValidator _regletSnapValidator;
        

        /// <summary>
        /// Number of pieces placed in the current click-spawn column; when it reaches 10, the
        /// column moves right.
        /// </summary>
        private int _regletsClickSpawned;
    }
}
