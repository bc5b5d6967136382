/*
 * Turns an end-of-step choice into a global event. NextPhase and NextSequence each create a fresh
 * event object that is raised through EventManager. Manual_FromTimeline produces no event, so
 * nothing is raised. CinematicDirector listens for NextSequenceEvent and advances one sequence
 * each time.
 */
using Core.EventManager;
using Cinematic.Director.Events;
using UnityEngine;

namespace Cinematic.Director
{
    public class CinematicEventLauncher : MonoBehaviour
    {
        public enum OnFinishEventType
        {
            Manual_FromTimeline,
            NextPhase,
            NextSequence
        }

        public void LaunchEvent(OnFinishEventType eventType) 
        {
            GameEvent cinematicEvent = FetchEvent(eventType);
            // A null result is expected for Manual_FromTimeline and for unknown values, so both
            // end silently here after any logging.
            if (cinematicEvent != null)
            {
                EventManager.TriggerEvent(cinematicEvent);
            }
        }

        private GameEvent FetchEvent(OnFinishEventType eventType) 
        {
            GameEvent cinematicEvent = null;
            switch (eventType)
            {
                case OnFinishEventType.NextPhase:
                    cinematicEvent = new NextPhaseEvent();
                    break;
                case OnFinishEventType.NextSequence:
                    cinematicEvent = new NextSequenceEvent();
                    break;
                // Deliberately leaves the event null, so LaunchEvent raises nothing.
                case OnFinishEventType.Manual_FromTimeline:
                    break;
                default:
                    Debug.LogError($"Unknown event type: {eventType.ToString()}");
                    break;
            }

            return cinematicEvent;
        }
    }
}
