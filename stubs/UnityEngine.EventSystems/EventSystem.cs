// Stand-in for UnityEngine.EventSystems.EventSystem and the input modules (Unity UI). Nothing is
// pointed at: the pointer is over no object and the input module processes nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _systems = new List<EventSystem>();

        public static EventSystem current
        {
            get { _systems.RemoveAll(s => s == null); return _systems.Count > 0 ? _systems[0] : null; }
            set { if (value == null) return; _systems.Remove(value); _systems.Insert(0, value); }
        }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            var data = new BaseEventData(this);
            ExecuteEvents.Execute(currentSelectedGameObject, data, ExecuteEvents.deselectHandler);
            currentSelectedGameObject = selected;
            ExecuteEvents.Execute(selected, data, ExecuteEvents.selectHandler);
        }

        /// <summary>
        /// Always false in this stub, while Unity answers from the input module's pointer raycasts.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
        public bool IsPointerOverGameObject(int pointerId) => false;

        protected override void OnEnable() => _systems.Add(this);
        protected override void OnDisable() => _systems.Remove(this);
    }

    public class BaseInput : UIBehaviour
    {
        public virtual bool GetMouseButtonDown(int button) => Input.GetMouseButtonDown(button);
        public virtual int touchCount => Input.touchCount;
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        private BaseInput _input;
        public BaseInput input => _input != null ? _input : (_input = GetComponent<BaseInput>() ?? gameObject.AddComponent<BaseInput>());
        public abstract void Process();
    }

    public abstract class PointerInputModule : BaseInputModule { }

    public class StandaloneInputModule : PointerInputModule
    {
        /// <summary>
        /// Empty: no input becomes pointer or navigation events, while Unity's module sends them
        /// each frame.
        /// </summary>
        public override void Process() { }
    }
}
