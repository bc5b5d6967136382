/*
 * Palette tool that creates Base10 reglets of a configured type and can recolor its own image.
 * Once linked to a Base10Gadget, a click creates a reglet through CreateRegletOnClick. Pressing on
 * the tool and leaving it creates one through CreateReglet instead, with the gadget's drag flag
 * raised on press and cleared on exit or click.
 */
using Core.ManipulativeZone;
using Core.ManipulativeZone.Tools;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Contents.Widgets.Base10.Tools
{
    public class UnitTool : BaseTool
    {
        [SerializeField] private int _regletType;
        [SerializeField] private Button _button;
        [SerializeField] private EventTrigger _eventTrigger;

        [SerializeField] private Image _unitImage;
        [SerializeField] private Color _baseColor;
        [SerializeField] private Color _changedColor;

        private Base10Gadget _base10;

        private bool _change;

        public override void LinkToWidget(IWidget widget)
        {
            // Listeners are wired only for a Base10Gadget, and each call adds them again.
            _base10 = widget as Base10Gadget;
            if (_base10 != null)
            {
                ManageButtonListeners();
                ManageEventTriggers();
            }
        }

        private void ManageButtonListeners()
        {
            _button.onClick.AddListener(() => { _base10.CreateRegletOnClick(_regletType); });
            _button.onClick.AddListener(_base10.DisableDragBool);
        }
        
        private void ManageEventTriggers()
        {
            // Pointer down raises the gadget's drag flag, so leaving the tool while pressed counts
            // as starting a drag.
            var entry = new EventTrigger.Entry {eventID = EventTriggerType.PointerDown};
            entry.callback.AddListener((eventData) => { _base10.EnableDragBool(); });
            _eventTrigger.triggers.Add(entry);

            // Two PointerExit entries run in the order added: first the reglet is created, then
            // the drag flag is cleared.
            entry = new EventTrigger.Entry{eventID = EventTriggerType.PointerExit};
            entry.callback.AddListener((eventData) => { _base10.CreateReglet(_regletType); });
            _eventTrigger.triggers.Add(entry);

            entry = new EventTrigger.Entry{eventID = EventTriggerType.PointerExit};
            entry.callback.AddListener((eventData) => { _base10.DisableDragBool(); });
            _eventTrigger.triggers.Add(entry);
        }
        
        /// <summary>
        /// _change starts false, so the first call applies _changedColor and the next restores
        /// _baseColor.
        /// </summary>
        public void SwitchColor()
        {
            _change = !_change;
            _unitImage.color = (_change ? _changedColor : _baseColor);
        }
    }
}
