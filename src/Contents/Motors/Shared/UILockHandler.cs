/*
 * Tracks animated UI actions through global events and raises OnAllAnimatedActionsFinished when
 * the start/finish counter is back at zero and no additional event is pending. The constructor
 * subscribes, and Dispose must be called to unsubscribe. Restart resets the counter and clears the
 * pending flag. Because the flag starts false, nothing is raised until an additional event
 * finishes or Restart is called.
 */
using Core.EventManager;

namespace Contents.Motors.Shared
{
    public class UILockHandler
    {
        /// <summary>
        /// Goes up on each start and down on each finish. A finish without a start drives it below
        /// zero, which holds back the signal until Restart. Example: two starts give 2, and the
        /// second finish brings it to 0 and raises the event.
        /// </summary>
        int _counter;
        /// <summary>
        /// False from an additional event's start until its finish.
        /// </summary>
        bool _enabledAdditionalElements = false;
        bool AreAllEventsDone => _counter == 0 && _enabledAdditionalElements == true;
        /// <summary>
        /// The same event instance is passed to every trigger.
        /// </summary>
        readonly OnAllAnimatedActionsFinished _onAllAnimatedActionsFinished = new OnAllAnimatedActionsFinished();

        public UILockHandler() => AddListeners();

        void AddListeners()
        {
            EventManager.AddListener<OnAnimatedActionStart>(OnAnimatedElementStart);
            EventManager.AddListener<OnAnimatedActionFinish>(OnAnimatedElementFinish);
            EventManager.AddListener<OnAdditionalEventStart>(OnAdditionalEventStart);
            EventManager.AddListener<OnAdditionalEventFinished>(OnAdditionalEventFinished);
        }
        void OnAdditionalEventStart(OnAdditionalEventStart a) => _enabledAdditionalElements = false;
        void OnAdditionalEventFinished(OnAdditionalEventFinished a)
        {
            _enabledAdditionalElements = true;
            if (AreAllEventsDone) EventManager.TriggerEvent(_onAllAnimatedActionsFinished);
        }

        void OnAnimatedElementStart(OnAnimatedActionStart a) => _counter++;
        void OnAnimatedElementFinish(OnAnimatedActionFinish a)
        {
            _counter--;

            // A finish raises the event here; an additional event ending with the counter
            // already at zero raises it in OnAdditionalEventFinished.
            if (!AreAllEventsDone) return;
            EventManager.TriggerEvent(_onAllAnimatedActionsFinished);
        }

        /// <summary>
        /// Sets the handler to the idle state without raising the event.
        /// </summary>
        public void Restart()
        {
            _counter = 0;
            _enabledAdditionalElements = true;
        }

        /// <summary>
        /// Raises the event regardless of the counter or the flag, and changes neither.
        /// </summary>
        public void ForceAnimatedActionsFinished() => EventManager.TriggerEvent(_onAllAnimatedActionsFinished);

        public void Dispose()
        {
            EventManager.RemoveListener<OnAnimatedActionStart>(OnAnimatedElementStart);
            EventManager.RemoveListener<OnAnimatedActionFinish>(OnAnimatedElementFinish);
            EventManager.RemoveListener<OnAdditionalEventStart>(OnAdditionalEventStart);
            EventManager.RemoveListener<OnAdditionalEventFinished>(OnAdditionalEventFinished);
        }
    }

    public class OnVariationSolved : GameEvent { }
    public class OnAnimatedActionStart : GameEvent { }
    public class OnAnimatedActionFinish : GameEvent { }
    public class OnAdditionalEventStart : GameEvent { }
    public class OnAdditionalEventFinished : GameEvent { }
    public class OnAllAnimatedActionsFinished : GameEvent { }
}
