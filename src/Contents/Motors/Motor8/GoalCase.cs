using UnityEngine;

namespace Contents.Tools
{
    /// <summary>
    /// A slot that holds at most one DraggCase.
    /// </summary>
    public class GoalCase : MonoBehaviour
    {
        public DraggCase ObjectFilling { get; set; }
        public bool IsGoalLocked { get; set; }

        /// <summary>
        /// Takes the case and moves it onto the goal.
        /// </summary>
        public void SetFillingObject(DraggCase filling)
        {
            ObjectFilling = filling;
            if (filling != null)
                filling.transform.position = transform.position;
        }

        public void ResetGoal()
        {
            ObjectFilling = null;
            IsGoalLocked = false;
        }
    }
}
