/*
 * Base panel for every activity: an Inspector-assigned container, goal list and draggable list
 * that the variation blocks read as Balls and Goals.
 */
using Contents.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class M8GoalsDistribution : MonoBehaviour
    {
        [SerializeField]
        private GameObject _container;

        [SerializeField]
        private List<GoalCase> _goals;

        [SerializeField]
        private List<DraggCaseText> _draggables;

        public GameObject Panel => _container;

        public List<GoalCase> Goals => _goals;

        public List<DraggCaseText> Draggables => _draggables;

        /// <summary>
        /// Waits one frame, then hands each filled goal its own filling object again through
        /// SetFillingObject.
        /// </summary>
        private IEnumerator ActualizeDraggablesCoroutine()
        {
            yield return null;

            foreach (GoalCase g in Goals)
            {
                if (g.ObjectFilling)
                    g.SetFillingObject(g.ObjectFilling);
            }
        }

        public void ActualizeDraggablesPosition()
        {
            StartCoroutine(ActualizeDraggablesCoroutine());
        }
    }
}
