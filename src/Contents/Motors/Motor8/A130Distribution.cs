/*
 * Lays out a statement in three steps. It hides all goals, draggables, labels and signs, then
 * places each data value on a distinct random draggable. Finally it passes goals, signs and labels
 * to the DistribuitonInfo registered for the variation, which decides what becomes visible and how
 * it is filled. The variation table is built in the constructor, so it exists before any
 * SetDistribution call. HelpRedistribution reveals extra elements on top of the current layout
 * without resetting it.
 */
using Contents.Tools;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor8
{
    public class A130Distribution : M8GoalsDistribution
    {
        #region Variables 
        [SerializeField] private List<WriteObject> _labels;
        [SerializeField] private List<WriteObject> _signs;

        /// <summary>
        /// Keyed by variation number; indexing it with a variation not listed in the constructor
        /// throws KeyNotFoundException.
        /// </summary>
        public readonly Dictionary<int, DistribuitonInfo> DISTRIBUTION_INFO;

        /// <summary>
        /// Order matters: the reset clears everything, draggables get their values and targets, and
        /// only then does the variation's info object work on goals, signs and labels.
        /// </summary>
        public void SetDistribution(int variation, int statement, A130VariationData data)
        {
            //First, reset all active variation
            ResetDistribution();

            SetDraggables(data);
            DISTRIBUTION_INFO[variation].SetDistribution(variation, statement, data, Goals, _signs, _labels);
        }

        private void ResetDistribution()
        {
            foreach (var g in Goals)
            {
                g.gameObject.SetActive(false);
            }

            foreach (var d in Draggables)
            {
                d.gameObject.SetActive(false);
            }

            foreach(var t in _labels)
            {
                t.gameObject.SetActive(false);
            }

            foreach(var s in _signs)
            {
                s.gameObject.SetActive(false);
            }
        }

        private void SetDraggables(A130VariationData data)
        {
            int index = 0;
            // Each value goes to a random draggable that is still hidden, found by retrying
            // indices, and activating it removes it from later picks. data.Draggables therefore
            // must not outnumber Draggables, or the retry never finds a free one.
            while (index < data.Draggables.Count)
            {
                int rnd;
                do { rnd = UnityEngine.Random.Range(0, Draggables.Count); }
                while (Draggables[rnd].gameObject.activeSelf);
                Draggables[rnd].gameObject.SetActive(true);
                Draggables[rnd].Text.text = UtilFunctions.NumberToString(data.Draggables[index]);

                // Only the first DraggablesPredefinedGoal.Count values get a target, read as Goals
                // indices in the same order. For example, values {7, 3} with {2} send 7's
                // draggable to Goals[2] and leave 3's draggable without one.
                if (index < data.DraggablesPredefinedGoal.Count)
                {
                    Draggables[rnd].PredefinedGoalCase = Goals[data.DraggablesPredefinedGoal[index]];
                }

                index++;
            }
        }

        /// <summary>
        /// Shows label 2 and signs 3 and 5 without resetting anything, so _labels needs at least
        /// three entries and _signs at least six.
        /// </summary>
        public void HelpRedistribution()
        {
            _labels[2].gameObject.SetActive(true);
            _signs[3].gameObject.SetActive(true);
            _signs[5].gameObject.SetActive(true);
        }
        #endregion

        #region Constructor 
        public A130Distribution()
        {
            // Several variations share an info class and differ only in the three index lists: 660
            // uses V642DistribuitonInfo, 645 uses V644DistribuitonInfo and 647 uses
            // V646DistribuitonInfo. Each info class decides how its lists are read.
            DISTRIBUTION_INFO = new Dictionary<int, DistribuitonInfo>()
            {
                {639, new DistribuitonInfo(new List<int> {0, 2}, new List<int> { 0 }, new List<int> {}) },
                {640, new V640DistribuitonInfo(new List<int> {0, 1, 2, 3}, new List<int> { 0 }, new List<int> {}) },
                {641, new DistribuitonInfo(new List<int> {0, 1, 2, 3}, new List<int> { 0 }, new List<int> {}) },
                {642, new V642DistribuitonInfo(new List<int> {0, 2}, new List<int> { 0, 1 }, new List<int> {0}) },
                {660, new V642DistribuitonInfo(new List<int> {0, 2, 4, 5}, new List<int> { 0, 1 }, new List<int> {}) }, //V6.60
                {643, new V643DistribuitonInfo(new List<int> {0, 1, 2, 3}, new List<int> { 0,1}, new List<int> {0}) },
                {644, new V644DistribuitonInfo(new List<int> {0, 2, 4, 6}, new List<int> { 0, 1, 2}, new List<int>{} ) },
                {645, new V644DistribuitonInfo(new List<int> {0, 2, 3, 4, 6}, new List<int> { 0, 1, 2}, new List<int>{}) }, //V6.45
                {646, new V646DistribuitonInfo(new List<int> {0, 1, 2, 4}, new List<int> { 0, 1 }, new List<int> {}) },
                {647, new V646DistribuitonInfo(new List<int> {0, 1, 2, 4, 8}, new List<int> { 0, 1, 4 }, new List<int> {}) },
                {648, new V648DistribuitonInfo(new List<int> {0, 1, 2}, new List<int> { 2, 6 }, new List<int> {0, 1}) },
            };
        }
        #endregion
    }
}
