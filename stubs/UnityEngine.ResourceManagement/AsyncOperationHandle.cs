// Stands in for UnityEngine.ResourceManagement.AsyncOperations (the Addressables package's operation handles).
using System;
using System.Collections.Generic;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    /// <summary>The shared state behind the handles of one operation.</summary>
    public class AsyncOperationState<TObject>
    {
        private readonly List<Action<AsyncOperationHandle<TObject>>> _completed = new List<Action<AsyncOperationHandle<TObject>>>();
        public AsyncOperationStatus Status { get; private set; }
        public TObject Result { get; private set; }
        public bool IsDone => Status != AsyncOperationStatus.None;

        public void Add(Action<AsyncOperationHandle<TObject>> callback)
        {
            if (IsDone) callback?.Invoke(new AsyncOperationHandle<TObject>(this));
            else _completed.Add(callback);
        }

        public void Remove(Action<AsyncOperationHandle<TObject>> callback) => _completed.Remove(callback);

        /// <summary>Ends the operation and fires Completed once.</summary>
        public void Complete(TObject result, AsyncOperationStatus status)
        {
            if (IsDone) return;
            Result = result;
            Status = status;
            foreach (var callback in _completed.ToArray()) callback?.Invoke(new AsyncOperationHandle<TObject>(this));
            _completed.Clear();
        }
    }

    public struct AsyncOperationHandle<TObject>
    {
        private readonly AsyncOperationState<TObject> _state;

        public AsyncOperationHandle(AsyncOperationState<TObject> state) { _state = state; }

        /// <summary>
        /// On a default handle Status gives None, Result the default and Completed does nothing
        /// here, whereas Addressables throws for an invalid handle.
        /// </summary>
        public AsyncOperationStatus Status => _state?.Status ?? AsyncOperationStatus.None;
        public TObject Result => _state != null ? _state.Result : default;
        public bool IsDone => _state != null && _state.IsDone;
        public bool IsValid() => _state != null;

        public static implicit operator AsyncOperationHandle(AsyncOperationHandle<TObject> handle) => new AsyncOperationHandle(handle._state);

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { _state?.Add(value); }
            remove { _state?.Remove(value); }
        }
    }

    /// <summary>A handle whose result type is given later, by Convert.</summary>
    public struct AsyncOperationHandle
    {
        private readonly object _state;

        public AsyncOperationHandle(object state) { _state = state; }

        public bool IsValid() => _state != null;
        public AsyncOperationHandle<T> Convert<T>() => new AsyncOperationHandle<T>(_state as AsyncOperationState<T>);
    }
}
