/*
 * Holds a callback supplied by TourController and invokes it when OnPageCompletedReceived receives
 * a game event, whatever the event carries.
 */
using Core.EventManager;
using Core.Threedium;
using Allera.CleanProject.Scripts.Core.Game.Tour;
using UnityEngine.Events;

namespace Core.Game.Tour
{
    public partial class TourEventsTranslator
    {
        private UnityAction _callback;

        public TourEventsTranslator(UnityAction callback)
        {
            _callback = callback;
        }

        private void OnPageCompletedReceived(GameEvent e)
        {
            _callback?.Invoke();
        }

        public void AddListenerToEvent(TourEventsType eventType)
        {
        }
    }
}
