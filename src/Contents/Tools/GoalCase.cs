using System.Collections;
using UnityEngine;

namespace Contents.Tools
{
    /// <summary>
    /// A slot that holds at most one DraggCase.
    /// </summary>
    public class GoalCase : MonoBehaviour
    {
        [SerializeField] private GameObject _highlight;

        private Coroutine _highlightCoroutine;

        public DraggCase ObjectFilling { get; set; }
        public bool IsGoalLocked { get; set; }
        public bool IsHighlighted { get; private set; }

        /// <summary>
        /// Takes the case and moves it onto the goal.
        /// </summary>
        public void SetFillingObject(DraggCase filling)
        {
            ObjectFilling = filling;
            if (filling != null)
                filling.transform.position = transform.position;
        }

        /// <summary>
        /// Marks the goal for the given seconds, to show the pupil where to drop.
        /// </summary>
        public void HighlightGoal(float seconds)
        {
            if (_highlightCoroutine != null)
                StopCoroutine(_highlightCoroutine);
            _highlightCoroutine = StartCoroutine(HighlightCoroutine(seconds));
        }

        private IEnumerator HighlightCoroutine(float seconds)
        {
            SetHighlight(true);
            yield return new WaitForSeconds(seconds);
            SetHighlight(false);
            _highlightCoroutine = null;
        }

        private void SetHighlight(bool highlighted)
        {
            IsHighlighted = highlighted;
            if (_highlight != null)
                _highlight.SetActive(highlighted);
        }

        public void ResetGoal()
        {
            ObjectFilling = null;
            IsGoalLocked = false;
        }
    }
}
