/*
 * Base behaviour for one base-ten rod on the board: it tracks its selection state, raises select,
 * deselect and destroy events, and shows help labels with its value. A pointer down selects the
 * rod after the gadget clears every other selection. The pointer up that ends that same click only
 * clears the first-select flag, and a later click releases it. With _emitEvents off, the pointer
 * handlers do nothing and neither select nor deselect events are raised.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Tools;
using UnityEngine.EventSystems;

namespace Contents.Widgets.Base10
{
    public class Reglet : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, ITrashable, ILinksToWidget
    {
        [SerializeField] protected GameObject _selectedImage;
        [SerializeField] DraggableGameObject _draggableComponent;
        [SerializeField] protected Image _regletsImage;
        protected DraggableGameObject _draggable;

        /// <summary>
        /// When false, pointer input is ignored and no select or deselect events fire. ShowDemo
        /// switches it off on preview copies.
        /// </summary>
        public bool _emitEvents = true;

        public event RegletDelegate OnSelectEvent;
        public event RegletDelegate OnDeselectEvent;
        public event RegletDelegate OnDestroyEvent;

        private bool _isAble = true;
        private bool _isSelectable = true;
        private bool _isSelected;
        /// <summary>
        /// Set by every select and deselect. The next pointer up clears it instead of deselecting,
        /// so the click that selects a rod does not also release it.
        /// </summary>
        private bool _isFirstSelect;
        private bool _helpMode;
        private bool _helpMode2;
        [SerializeField] protected int _value;
        private int _helpValue;
        [SerializeField] TextMeshProUGUI _value_tmp;
        private Base10Gadget _base10;

        private Types _type;
        [SerializeField] bool _animationVertical = true;
        [SerializeField] Transform _downPoint;

        private bool _bluredOutReglet;

        public Types Type { get => _type; set => _type = value; }
        public Base10Gadget Base10 { get => _base10;}
        public TextMeshProUGUI RegletValueTMP { get => _value_tmp; }
        public bool BluredReglet { get => _bluredOutReglet; set => _bluredOutReglet = value; }
        public DraggableGameObject GetDraggableGameObject { get => _draggableComponent;}
        public bool AnimationVertical { get => _animationVertical; set => _animationVertical = value; }
        public Image ImageReglet { get => _regletsImage; set => _regletsImage = value; }
        public Transform DownPoint { get => _downPoint; }
        public bool IsSelectable { get => _isSelectable; set => _isSelectable = value; }
        public int HelpValue { get => _helpValue; set => _helpValue = value; }
        public bool HelpMode { get => _helpMode; set => _helpMode = value; }
        public bool HelpMode2 { get => _helpMode2; set => _helpMode2 = value; }
        public bool IsAble { get => _isAble; set => _isAble = value; }
        public int Value { get => _value; set => _value = value; }

        protected void Start()
        {
            // The draggable is cached for OnPointerUp and OnDeselect; OnPointerUp reads it without
            // a null check.
            if (GetComponent<DraggableGameObject>() != null)
            {
                _draggable = GetComponent<DraggableGameObject>();
            }
        }

        public void LinkToWidget(IWidget widget)
        {
            // The as cast leaves _base10 null if the widget is not a Base10Gadget.
            _base10 = widget as Base10Gadget;
        }

        private void OnDestroy()
        {
            if (OnDestroyEvent != null)
            {
                OnDestroyEvent(this);
            }
        }

        /// <summary>
        /// Non-selectable rods are never reparented. Making the rod the last sibling draws it above
        /// the others under the new parent.
        /// </summary>
        public void SetReglehierarchy(GameObject _parent)
        {
            if (IsSelectable)
            {
                transform.SetParent(_parent.transform);
                transform.SetAsLastSibling();
            }
        }

        public void Select()
        {
            OnSelect();
        }

        /// <summary>
        /// Unlike OnDeselect, this defaults to not raising OnDeselectEvent.
        /// </summary>
        public void Deselect(bool propagateEvent = false)
        {
            OnDeselect(propagateEvent);
        }

        /// <summary>
        /// A non-selectable rod ignores selection entirely: no flag, no highlight, no event.
        /// </summary>
        protected virtual void OnSelect()
        {
            if (!_isSelectable)
                return;

            _isSelected = true;
            _isFirstSelect = true;

            if (_selectedImage != null)
            {
                _selectedImage.SetActive(true);
            }

            if (OnSelectEvent != null && _emitEvents)
            {
                OnSelectEvent(this);
            }
        }

        /// <summary>
        /// Also ends any drag highlight on the draggable component.
        /// </summary>
        protected virtual void OnDeselect(bool propagateEvent = true)
        {
            _isSelected = false;
            _isFirstSelect = true;

            if(_selectedImage != null)
            {
                _selectedImage.SetActive(false);
            }

            if (propagateEvent && OnDeselectEvent != null && _emitEvents)
            {
                OnDeselectEvent(this);
            }

            if(_draggable != null)
                _draggable.DeselectDraggEffect();
        }

        public void SelectImage(bool isSelected)
        {
            _selectedImage.SetActive(isSelected);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!_emitEvents)
                return;

            // Deselects only on a release that is not the end of a drag and does not follow the
            // click that selected the rod.
            if (!_draggable.IsDragging && _isSelected && !_isFirstSelect)
            {
                OnDeselect(true);
            }
            else if (_isFirstSelect) _isFirstSelect = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!_emitEvents)
                return;

            if (!_isSelected)
            {
                // The gadget clears other selections first, so at most one rod is selected through
                // clicking.
                _base10.DeselectAll();
                OnSelect();
            }
        }

        public virtual void OnRegletIsRotated()
        {
        }

        /// <summary>
        /// A 1000 rod shows the label's parent object; other rods show only the label itself.
        /// HideHelpValue hides the parent in both cases.
        /// </summary>
        public void ShowHelp1Value()
        {
            _helpValue = _value;
            _value_tmp.text = _helpValue.ToString();
            
            if (_value == 1000)
            {
                _value_tmp.transform.parent.gameObject.SetActive(true);
            }
                
            else
                _value_tmp.transform.gameObject.SetActive(true);
        }

        /// <summary>
        /// Shows a running total: with helpAcumValue 30 on a rod of value 10, the label reads 40.
        /// </summary>
        public void ShowHelp2Value(int helpAcumValue)
        {
            _helpValue = helpAcumValue;
            _helpValue += _value;
            _value_tmp.text = _helpValue.ToString();
            _value_tmp.transform.parent.gameObject.SetActive(true);
        }

        public void HideHelpValue()
        {
            _value_tmp.transform.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// Removal goes through the gadget, which owns the rods.
        /// </summary>
        public void Trash()
        {
            _base10.DestroyReglet(this);
        }

        public delegate void RegletDelegate(Reglet reglet);

        public enum Types
        {
            Reglet1,
            Reglet10,
            Reglet100,
            Reglet1000,
            Reglet5,
            Reglet2, 
            Reglet9
        }
    }
}
