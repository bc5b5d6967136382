/*
 * Keeps a static map from event type to listener delegates and dispatches on the event's exact
 * runtime type. A listener registered for a base event type is not called for a derived event.
 * AddListenerOnce registers a listener normally and also marks it in a shared set. TriggerEvent
 * clears that mark and unregisters the listener just before calling it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Core.EventManager
{
    /// <summary>
    /// Game-wide event bus: listeners subscribe by event type and TriggerEvent calls every listener
    /// of the event's type. Once-listeners are removed when first called.
    /// </summary>
    public static class EventManager
    {
        /// <summary>
        /// The GameEvent bound gives each listener one event type, and AddListener uses that type
        /// as its dictionary key.
        /// </summary>
        public delegate void EventDelegate<T>(T e) where T : GameEvent;

        /// <summary>
        /// Holds one list per event type, created on the first AddListener for that type. Lists are
        /// only emptied and are never taken out of the dictionary.
        /// </summary>
        private static readonly Dictionary<Type, List<Delegate>> _listeners = new Dictionary<Type, List<Delegate>>();
        private static readonly HashSet<Delegate> _onceListeners = new HashSet<Delegate>();

        public static void AddListener<T>(EventDelegate<T> listener) where T : GameEvent
        {
            if (!_listeners.TryGetValue(typeof(T), out var list))
            {
                list = new List<Delegate>();
                _listeners[typeof(T)] = list;
            }
            // Delegate equality compares target and method, so adding an equal delegate twice
            // keeps one entry and it is called once per trigger.
            if (!list.Contains(listener))
            {
                list.Add(listener);
            }
        }

        public static void AddListenerOnce<T>(EventDelegate<T> listener) where T : GameEvent
        {
            AddListener(listener);
            _onceListeners.Add(listener);
        }

        public static void RemoveListener<T>(EventDelegate<T> listener) where T : GameEvent
        {
            if (_listeners.TryGetValue(typeof(T), out var list))
            {
                list.Remove(listener);
            }
            _onceListeners.Remove(listener);
        }

        public static void TriggerEvent(GameEvent e)
        {
            if (!_listeners.TryGetValue(e.GetType(), out var list))
            {
                return;
            }
            // Iterates over a copy, so listeners may add or remove listeners during dispatch. A
            // listener removed mid-pass is still called if it was in the copy.
            foreach (var listener in list.ToArray())
            {
                // The listener is unregistered before it runs, so if it triggers the same event
                // again it is not called a second time.
                if (_onceListeners.Remove(listener))
                {
                    list.Remove(listener);
                }
                try
                {
                    listener.DynamicInvoke(e);
                }
                catch (TargetInvocationException exception) when (exception.InnerException != null)
                {
                    // Rethrows the listener's own exception with its original stack trace instead
                    // of the reflection wrapper. Later listeners in this pass are not called.
                    ExceptionDispatchInfo.Capture(exception.InnerException).Throw();
                }
            }
        }
    }
}
