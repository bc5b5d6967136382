using UnityEngine;
using UnityEngine.EventSystems;

namespace Contents.Tools
{
    /// <summary>
    /// A piece the pupil drags onto a GoalCase. Dropped near a free goal it stays there; dropped
    /// anywhere else it goes back to where it started.
    /// </summary>
    public class DraggCase : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public delegate void DraggCaseDelegate(DraggCase draggCase);

        public event DraggCaseDelegate OnCaseSelected;
        public event DraggCaseDelegate OnCaseDeselected;

        [SerializeField] private float _snapDistance = 60f;

        private Vector3 _originPosition;
        private bool _isOriginSet;
        private bool _isDragging;

        public bool IsLocked { get; set; }
        public GoalCase CurrentGoalCase { get; private set; }
        public GoalCase PredefinedGoalCase { get; set; }

        /// <summary>
        /// The start place is taken when the case first leaves it, once the layout has placed it.
        /// </summary>
        private void SaveOrigin()
        {
            if (_isOriginSet) return;
            _originPosition = transform.position;
            _isOriginSet = true;
        }

        /// <summary>
        /// Places the case in the goal, leaving the goal it was in. A goal held by another case
        /// is not taken.
        /// </summary>
        public void SendToGoal(GoalCase goal)
        {
            SaveOrigin();
            if (goal == null || goal.ObjectFilling != null && goal.ObjectFilling != this)
                return;
            LeaveGoal();
            CurrentGoalCase = goal;
            goal.SetFillingObject(this);
        }

        /// <summary>
        /// Back to the start position, out of its goal and unlocked.
        /// </summary>
        public void ResetCase()
        {
            LeaveGoal();
            IsLocked = false;
            _isDragging = false;
            if (_isOriginSet)
                transform.position = _originPosition;
        }

        private void LeaveGoal()
        {
            if (CurrentGoalCase != null && CurrentGoalCase.ObjectFilling == this)
                CurrentGoalCase.ObjectFilling = null;
            CurrentGoalCase = null;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (IsLocked) return;
            SaveOrigin();
            _isDragging = true;
            LeaveGoal();
            OnCaseSelected?.Invoke(this);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!_isDragging) return;
            Vector3 position = eventData.position;
            position.z = transform.position.z;
            transform.position = position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (!_isDragging) return;
            _isDragging = false;
            var goal = NearestFreeGoal();
            if (goal != null)
                SendToGoal(goal);
            else
                ResetCase();
            OnCaseDeselected?.Invoke(this);
        }

        private GoalCase NearestFreeGoal()
        {
            GoalCase nearest = null;
            var bestDistance = _snapDistance;
            foreach (GoalCase goal in FindObjectsOfType(typeof(GoalCase)))
            {
                if (goal.IsGoalLocked || goal.ObjectFilling != null) continue;
                var distance = Vector2.Distance(goal.transform.position, transform.position);
                if (distance > bestDistance) continue;
                bestDistance = distance;
                nearest = goal;
            }
            return nearest;
        }
    }
}
