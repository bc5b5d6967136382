/*
 * Drives the option button that adds vertical operations under the controller's origin transform.
 * It allows up to _maxOperations children, disables the button at that limit and re-enables it
 * when an operation is deleted. The limit listener is attached once the controller instance
 * exists, either directly in Init or later through the static OnInstantiated event. LinkToWidget
 * must run before any click, since _parent is set there.
 */
using OperacionsVerticals;
using Core.ManipulativeZone;
using CleanProject.Scripts.Core.ManipulativeZone.Modules.Options;
using UnityEngine;
using UnityEngine.UI;

namespace OperacionsVerticals.Options
{
    public class NewOperationOption : BaseOption
    {
        [SerializeField]
        private int _maxOperations = 1;
        
        private OperacionsVeticalsGlobal_Controller _controller;
        private Transform _parent;
        private bool _clickListenerAdded;

        private void Awake()
        {
            // The event is needed only when no instance exists yet; when one does, Init attaches
            // the listener.
            if (OperacionsVeticalsGlobal_Controller.Instance == null)
            {
                OperacionsVeticalsGlobal_Controller.OnInstantiated += OnVerticalOperationInstantiated;
            }

            // Both events are static, so OnDestroy removes these handlers to keep them from
            // calling into a destroyed option.
            OperacionsVeticalsGlobal_Controller.OnOperationDeleted += OnVerticalOperationDeleted;
        }

        private void OnDestroy()
        {
            OperacionsVeticalsGlobal_Controller.OnInstantiated -= OnVerticalOperationInstantiated;
            OperacionsVeticalsGlobal_Controller.OnOperationDeleted -= OnVerticalOperationDeleted;
        }

        public override void Init(CleanProject.Scripts.Core.ManipulativeZone.Modules.Options.OptionsController optionsController, IWidget widget, OptionGroup optionGroup, 
                                  BaseOption optionPrefab, Core.ManipulativeZone.Tools.ToolController toolController)
        {
            base.Init(optionsController, widget, optionGroup, optionPrefab, toolController);

            if (OperacionsVeticalsGlobal_Controller.Instance != null)
            {
                OnVerticalOperationInstantiated();
            }
        }

        private void OnVerticalOperationInstantiated()
        {
            // OnClick creates the operation; this listener only keeps the button state in line
            // with the limit.
            if (_clickListenerAdded) return;
            // Both Init and the event can reach this method, and the flag keeps the listener from
            // being added twice.
            _clickListenerAdded = true;
            _button.onClick.AddListener(() =>
            {
                // With the limit 1 and one child already present, this disables the button.
                if (_parent.childCount >= _maxOperations) _button.interactable = false;
            });
        }
        
        private void OnVerticalOperationDeleted(SumaVertical_Controller suma)
        {
            // With the limit 1, a single remaining child still gives 1 <= 1, so the button becomes
            // interactable.
            if (_parent.childCount <= _maxOperations) _button.interactable = true;
        }

        public override void LinkToWidget(IWidget widget)
        {
            _controller = widget as OperacionsVeticalsGlobal_Controller;

            if (_controller != null)
            {
                _parent = _controller.OriginPosition;
            }
        }

        public override void OnClick()
        {
            if (_parent.childCount < _maxOperations)
            {
                OperacionsVeticalsGlobal_Controller.Instance.NewOperation(_parent, null);
                // If the new operation is parented under _parent at once, the limit 1 goes from 0
                // to 1 children here and the button is disabled.
                if (_parent.childCount == _maxOperations) _button.interactable = false;
            }
        }
    }
}
