// Stand-in for Unity's coroutines and yield instructions (Unity engine), on the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private object _current;
        private int _yieldFrame;
        // Unity resumes the coroutines waiting for the end of a frame in the order they yielded.
        private static long s_yields;
        internal long yieldOrder;
        internal bool finished;
        internal string methodName;
        internal IEnumerator Root { get; }
        internal MonoBehaviour Owner { get; }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Root = routine;
            _stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame => _current is WaitForEndOfFrame;

        internal void Stop()
        {
            finished = true;
            _stack.Clear();
        }

        internal bool Ready()
        {
            switch (_current)
            {
                case null: return Time.frameCount > _yieldFrame;
                case WaitForSeconds w: return Time.time >= w.until;
                case WaitForSecondsRealtime r: return !r.keepWaiting;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine other: return other.finished;
                case AsyncOperation op: return op.isDone;
                // WaitForFixedUpdate lands here and resumes at the next check, unlike Unity, which
                // resumes it after a physics step.
                default: return true;
            }
        }

        internal void MoveNext()
        {
            while (!finished && _stack.Count > 0)
            {
                var top = _stack.Peek();
                bool more;
                more = top.MoveNext();
                if (finished) return;
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0) { finished = true; return; }
                    continue;
                }
                var value = top.Current;
                if (value is IEnumerator nested) { _stack.Push(nested); continue; }
                if (value is WaitForSeconds w) w.until = Time.time + w.seconds;
                if (value is WaitForSecondsRealtime r) r.Begin();
                _current = value;
                _yieldFrame = Time.frameCount;
                yieldOrder = ++s_yields;
                return;
            }
            finished = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float _until;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; Begin(); }
        internal void Begin() => _until = Time.realtimeSinceStartup + waitTime;
        public override bool keepWaiting => Time.realtimeSinceStartup < _until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => !_predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;
        public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
        public override bool keepWaiting => _predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool _isDone;
        private Action<AsyncOperation> _completed;
        public bool isDone => _isDone;
        /// <summary>
        /// Progress jumps from 0 to 1, and allowSceneActivation is ignored, unlike Unity, which
        /// reports partial progress.
        /// </summary>
        public float progress => _isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add { if (_isDone) value(this); else _completed += value; }
            remove { _completed -= value; }
        }

        /// <summary>Marks the operation done and fires completed (called by the stand-ins that run it).</summary>
        public void Complete()
        {
            if (_isDone) return;
            _isDone = true;
            _completed?.Invoke(this);
        }
    }
}
