/*
 * Base class for the states of the rectangular multiplication scheme. Each state holds the scheme
 * and the cell type it completes, and the scheme drives it through Start, Success, Return,
 * OnAddingContent and OnRemovingContent. Success moves forward from Decomposition to
 * InteriorMultiplication, then PartialSum, then FinalSum, and Return moves back one step, except
 * in Decomposition, where it does nothing.
 */
using System;
using UnityEngine;

namespace Contents.Widgets.RectangularMultiplicationModel
{
    public abstract class State
    {
        #region FIELDS

        protected RectangularMultiplicationModelScheme _rectangularMultiplicationModel;
        /// <summary>
        /// Set by each subclass constructor to the cell type that step fills.
        /// </summary>
        protected Cell.Type _completeCellType;

        #endregion FIELDS

        #region PROPERTIES

        /// <summary>
        /// Listed in the order the steps run.
        /// </summary>
        public enum StateType
        {
            DECOMPOSITION,
            INTERIOR_MULTIPLICATION,
            PARTIAL_SUM,
            FINAL_SUM,
        }

        public abstract StateType Type { get; }

        public Cell.Type CompleteCellType => _completeCellType;

        #endregion PROPERTEIS

        #region CONSTRUCTORS

        public State(RectangularMultiplicationModelScheme rectangularMultiplicationModel)
        {
            _rectangularMultiplicationModel = rectangularMultiplicationModel;
        }

        #endregion CONSTRUCTORS

        #region ABSTRACT METHODS

        public abstract void Start();
        public abstract void Success();
        public abstract void Return();
        public abstract void OnAddingContent();
        public abstract void OnRemovingContent();

        #endregion ABSTRACT METHODS
    }
}
