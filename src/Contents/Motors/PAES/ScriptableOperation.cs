/*
 * Inspector settings for drawing random operands: up to two answers each get a value range and an
 * optional multiplier, plus a decimal count. Operation reads them through the read-only properties
 * when it draws numbers, and the concrete subclasses only fix OperationType.
 */
using MyBox;
using UnityEngine;

namespace Contents.Motors.PAES
{
    public abstract class ScriptableOperation : ScriptableObject
    {
        [Separator("Value ranges")]
        [SerializeField] protected bool _defineTwoParameters;
        [SerializeField, ConditionalField(nameof(_defineTwoParameters), false)] protected Types.Answer _firstAssociatedRandom;
        [SerializeField] protected RangeValue _firstRange;
        /// <summary>
        /// When set, both bounds of the first range are multiplied by _multiplyerFirst; the default
        /// of 1 leaves them unchanged.
        /// </summary>
        [SerializeField] protected bool _multiplyByFirst;
        [SerializeField, ConditionalField(nameof(_multiplyByFirst))] protected float _multiplyerFirst = 1;
        /// <summary>
        /// Defaults to B, while the first association defaults to A, the enum's first member.
        /// </summary>
        [SerializeField, ConditionalField(nameof(_defineTwoParameters), false)] protected Types.Answer _secondAssociatedRandom = Types.Answer.B;
        [SerializeField, ConditionalField(nameof(_defineTwoParameters), false)] protected RangeValue _secondRange;
        [SerializeField, ConditionalField(nameof(_defineTwoParameters), false)] protected bool _multiplyBySecond;
        [SerializeField, ConditionalField(nameof(_multiplyBySecond))] protected float _multiplyerSecond = 1;
        [Separator("Floating point values")]

        [SerializeField] protected int _numDecimals;

        public bool DefineTwoParameters => _defineTwoParameters;
        public Types.Answer FirstAssociatedRandom => _firstAssociatedRandom;
        public RangeValue FirstRange => _firstRange;
        public Types.Answer SecondAssociatedRandom => _secondAssociatedRandom;
        public RangeValue SecondRange => _secondRange;
        public int NumDecimals => _numDecimals;
        public bool MultipyByFirst => _multiplyByFirst;
        public bool MultipyBySecond => _multiplyBySecond;
        public float FirstMultiplyer => _multiplyerFirst;
        public float SecondMultiplyer => _multiplyerSecond;
        
        public virtual bool HasDecimals { get; }

        public abstract Types.OperationType OperationType { get; set; }
    }
}
