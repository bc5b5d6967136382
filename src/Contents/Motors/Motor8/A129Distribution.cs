/*
 * Lays out one statement of a sum or subtraction drag activity. It first hides every goal and
 * draggable, then shows the first NumberGoals goals and writes + or - into the operation sign. It
 * can also show the answer label and comparison sign, and it spreads the draggable values over
 * distinct, randomly chosen draggables. Variation 603 then moves a random active draggable into
 * goal 4 and locks it there. Variation 613 shows a front label holding LowNumber together with its
 * sign.
 */
using Contents.Tools;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Utils;

namespace Contents.Motors.Motor8
{
    public class A129Distribution : M8GoalsDistribution
    {
        #region ATRIBUTES
        /// <summary>
        /// Index into Goals of the goal that variation 603 pre-fills and locks, so Goals needs at
        /// least five entries for that variation.
        /// </summary>
        private const int GOAL_TO_SEND_V603 = 4;
        [SerializeField] WriteObject _operationSign;
        [SerializeField] WriteObject _comparationSign;
        [SerializeField] WriteObject _label;

        [Header("V613 Additional Objects")]
        [SerializeField] WriteObject _frontLabel;
        [SerializeField] WriteObject _frontSign;
        #endregion

        #region METHODS
        /// <summary>
        /// Needs data.NumberGoals no larger than Goals.Count and no more draggable values than
        /// Draggables, since each value uses up one slot from the index pool.
        /// </summary>
        public void SetDistribution(int variation, A129DataVariation data)
        {
            ResetDistribution();

            for (int i = 0;  i < data.NumberGoals; ++i)
            {
                Goals[i].gameObject.SetActive(true);
            }

            _operationSign.SetText(data.IsSum ? "+" : "-");

            if (data.HasLabel)
            {
                _label.gameObject.SetActive(true);
                _label.SetText(UtilFunctions.NumberToString(data.Answer));

                _comparationSign.gameObject.SetActive(true);
                _comparationSign.SetText(data.Comparation);
            }

            //Distribute and put visible the draggables
            List<int> posIndex = GenerateIndexList(Draggables.Count);

            // Each value takes a random remaining slot and removes it from the pool, so no two
            // values share a draggable. For example, with 6 draggables and values {3, 5}, 3 may
            // land in slot 4, leaving {0, 1, 2, 3, 5} for 5.
            foreach (var i in data.Draggables)
            {
                var rnd = Random.Range(0, posIndex.Count);
                Draggables[posIndex[rnd]].Text.text = UtilFunctions.NumberToString(i);
                Draggables[posIndex[rnd]].gameObject.SetActive(true);
                posIndex.RemoveAt(rnd);
            }

            // ResetDistribution leaves the front objects alone, so they are hidden here for every
            // variation and shown again only for 613.
            _frontLabel.gameObject.SetActive(false);
            _frontSign.gameObject.SetActive(false);

            if (variation == 603)
            {
                //Puts a drag goal as locked
                int rnd;
                // Random indices are retried until one hits a draggable activated above, so data
                // must supply at least one value for this variation.
                do { rnd = Random.Range(0, Draggables.Count); }
                while (!Draggables[rnd].gameObject.activeSelf);

                Draggables[rnd].SendToGoal(Goals[GOAL_TO_SEND_V603]);
                // The goal and the draggable placed in it are both locked, and the draggable's
                // predefined goal is set to that same goal; ActualizeDraggablesPosition runs only
                // after the move.
                Goals[GOAL_TO_SEND_V603].IsGoalLocked = true;
                Goals[GOAL_TO_SEND_V603].ObjectFilling.IsLocked = true;
                Goals[GOAL_TO_SEND_V603].ObjectFilling.PredefinedGoalCase = Goals[GOAL_TO_SEND_V603];
                ActualizeDraggablesPosition();
            }

            if(variation == 613)
            {
                _frontLabel.gameObject.SetActive(true);
                _frontSign.gameObject.SetActive(true);
                // The as cast yields null for any data that is not an A129DataVariation5, so
                // variation 613 needs that subtype.
                _frontLabel.SetText(UtilFunctions.NumberToString((data as A129DataVariation5).LowNumber));
            }
        }

        /// <summary>
        /// Clears visibility left from an earlier call; the operation sign and front objects are
        /// set by SetDistribution itself.
        /// </summary>
        private void ResetDistribution()
        {
            for (int i = 0; i < Goals.Count; ++i)
            {
                Goals[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < Draggables.Count; ++i)
            {
                Draggables[i].gameObject.SetActive(false);
            }

            _label.gameObject.SetActive(false);
            _comparationSign.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns the indices 0 to lenght-1 in order, e.g. 4 gives {0, 1, 2, 3}; zero or a
        /// negative length gives an empty list.
        /// </summary>
        private List<int> GenerateIndexList(int lenght)
        {
            List<int> le = new List<int>();
            for (int i = 0; i < lenght; i++)
            {
                le.Add(i);
            }
            return le;
        }
        #endregion
    }
}
