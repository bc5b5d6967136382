/*
 * Holds the per-variation D70 settings: how many answer options to show and whether images are
 * pinned to the left or centred in each button.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MSU.D70
{
    public class D70StatementParameters
    {
        public enum PivotPositionType
        {
            Left,
            Center
        }

        private readonly int _statementOptionsAmount;
        private readonly PivotPositionType _pivotPosition;
        /// <summary>
        /// Anchors are in normalized button space. Left gives the middle of the left edge (0, 0.5),
        /// and Center gives the button centre (0.5, 0.5).
        /// </summary>
        private readonly Dictionary<PivotPositionType, Vector2> _anchorPositions = new Dictionary<PivotPositionType, Vector2>
        {
            [PivotPositionType.Left] = new Vector2(0, .5f),
            [PivotPositionType.Center] = Vector2.one * .5f
        };

        public int StatementOptionsAmount => _statementOptionsAmount;
        public PivotPositionType PivotPosition => _pivotPosition;
        /// <summary>
        /// Looked up on every read. Both enum values have an entry, so the lookup always succeeds.
        /// </summary>
        public Vector2 AnchorPosition => _anchorPositions[_pivotPosition];

        public D70StatementParameters(int optionsAmount, PivotPositionType pivotPosition)
        {
            _statementOptionsAmount = optionsAmount;
            _pivotPosition = pivotPosition;
        }
    }
}
