// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine): the messages,
// coroutines and Invoke calls that the frame loop in Runtime drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        internal void AttachTo(GameObject go)
        {
            _gameObject = go;
            go.components.Add(this);
        }

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public override string name { get => _gameObject != null ? _gameObject.name : base.name; set { if (_gameObject != null) _gameObject.name = value; else base.name = value; } }
        public string tag { get => _gameObject.tag; set => _gameObject.tag = value; }
        public bool CompareTag(string t) => _gameObject.CompareTag(t);

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public Component GetComponent(string type) => _gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public void GetComponents<T>(List<T> results) => _gameObject.GetComponents(results);
        public Component[] GetComponents(Type type) => _gameObject.GetComponents(type);
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => _gameObject.GetComponentInChildren(type);
        public Component GetComponentInChildren(Type type, bool includeInactive) => _gameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => _gameObject.GetComponentsInChildren(results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => _gameObject.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => _gameObject.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public T GetComponentInParent<T>(bool includeInactive) => _gameObject.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type) => _gameObject.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>() => _gameObject.GetComponentsInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive) => _gameObject.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName) => _gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => _gameObject.SendMessage(methodName, value);
        public void BroadcastMessage(string methodName, object value = null) => _gameObject.BroadcastMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour m && gameObject != null && gameObject.activeInHierarchy && !gameObject.awakeSuspended)
                {
                    m.EnsureAwake();
                    if (value) m.Send("OnEnable");
                    else m.Send("OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled => enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        private List<Coroutine> _coroutines = new List<Coroutine>();
        private List<InvokeCall> _invokes = new List<InvokeCall>();

        private class InvokeCall
        {
            public string method;
            public float time;
            public float repeat;
        }

        public bool useGUILayout { get; set; } = true;

        internal void ResetRuntimeState()
        {
            awoken = false;
            started = false;
            enableSent = false;
            _coroutines = new List<Coroutine>();
            _invokes = new List<InvokeCall>();
        }

        internal bool IsRunning => !destroyed && awoken && enabled && gameObject != null && gameObject.activeInHierarchy;

        /// <summary>OnEnable was sent and no OnDisable since.</summary>
        internal bool enableSent;

        internal void Send(string message)
        {
            // As in Unity, OnEnable and OnDisable alternate: a behaviour reached twice in one activation pass gets one OnEnable.
            if (message == "OnEnable") { if (enableSent) return; enableSent = true; }
            else if (message == "OnDisable") { if (!enableSent) return; enableSent = false; }
            var m = Runtime.FindMethod(GetType(), message);
            if (m == null) return;
            var result = Runtime.Invoke(this, m);
            if (result is IEnumerator routine && (message == "Start")) StartCoroutine(routine);
        }

        internal void EnsureAwake()
        {
            if (awoken) return;
            awoken = true;
            Send("Awake");
        }

        internal void CallStart()
        {
            if (started) return;
            started = true;
            Send("Start");
        }

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!isActiveAndEnabled && gameObject != null && !gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            _coroutines.Add(c);
            c.MoveNext();
            return c;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            // A name with no matching method makes First throw InvalidOperationException, unlike
            // Unity, which logs an error that the coroutine couldn't be started.
            var m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First(x => x.Name == methodName);
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var c = StartCoroutine(routine);
            if (c != null) c.methodName = methodName;
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Stop();
            _coroutines.Remove(routine);
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in _coroutines.Where(c => c.Root == routine).ToList()) StopCoroutine(c);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in _coroutines.Where(c => c.methodName == methodName).ToList()) StopCoroutine(c);
        }
        public void StopAllCoroutines()
        {
            foreach (var c in _coroutines.ToList()) c.Stop();
            _coroutines.Clear();
        }

        internal void StepCoroutines(bool endOfFrame)
        {
            if (IsRunning)
            {
                foreach (var call in _invokes.ToList())
                {
                    if (!endOfFrame && call.time <= Time.time)
                    {
                        if (call.repeat > 0) call.time += call.repeat; else _invokes.Remove(call);
                        // A pending call whose method has no parameterless overload makes First
                        // throw here when it comes due, unlike Unity, which logs that the method
                        // couldn't be called.
                        var m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First(x => x.Name == call.method && x.GetParameters().Length == 0);
                        Runtime.Invoke(this, m);
                    }
                }
            }
            foreach (var c in (endOfFrame ? _coroutines.OrderBy(c => c.yieldOrder) : (IEnumerable<Coroutine>)_coroutines).ToList())
            {
                if (!IsRunningForCoroutines) break;
                if (c.finished) { _coroutines.Remove(c); continue; }
                if (c.WaitsForEndOfFrame == endOfFrame && c.Ready()) c.MoveNext();
                if (c.finished) _coroutines.Remove(c);
            }
        }

        // Coroutines keep running on a disabled behaviour, not on an inactive object.
        private bool IsRunningForCoroutines => !destroyed && gameObject != null && gameObject.activeInHierarchy;

        public void Invoke(string methodName, float time) => _invokes.Add(new InvokeCall { method = methodName, time = Time.time + time });
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            _invokes.Add(new InvokeCall { method = methodName, time = Time.time + time, repeat = Mathf.Max(repeatRate, 0.0001f) });
        public void CancelInvoke() => _invokes.Clear();
        public void CancelInvoke(string methodName) => _invokes.RemoveAll(i => i.method == methodName);
        public bool IsInvoking() => _invokes.Count > 0;
        public bool IsInvoking(string methodName) => _invokes.Any(i => i.method == methodName);
    }
}
