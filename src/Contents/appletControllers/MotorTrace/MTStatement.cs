/*
 * Serialized description of one round: an optional text id, a background color, the composition
 * flag that chooses the rule, the statement-level animation used by composition, and the
 * per-figure settings.
 */
using System;
using UnityEngine;

namespace Contents.AppletControllers.MotorTrace
{
    [Serializable]
    public class MTStatement
    {
        [SerializeField] private string _textId;
        [SerializeField] private Color _backgroundColor;
        [SerializeField] private bool _isComposition;
        [SerializeField] private MTFigure.AnimationComponents _compositionAnimation;
        [SerializeField] private MTStatementComponents[] _statementFigures;

        public MTFigure.AnimationComponents CompositionAnimation => _compositionAnimation;

        public MTStatementComponents[] Figures => _statementFigures;
        public Color BackgroundColor => _backgroundColor;
        public string TextId => _textId;
        /// <summary>
        /// True selects CompositionStatement and false selects CombinationStatement.
        /// </summary>
        public bool IsComposition => _isComposition;
    }
}
