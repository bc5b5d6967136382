namespace Core.UI.Others {
    using System;
    using UnityEngine;

    /// <summary>
    /// Handles the references of the character animations controller
    /// </summary>
    public class UIExpressionCharacter : MonoBehaviour {
        /// <summary>
        /// Character type
        /// </summary>
        public enum Character {
            Ada,
            Gali,
            Leo,
            Newt,
            Tina
        }

        /// <summary>
        /// Character expression type
        /// </summary>
        public enum Expression {
            cheer,
            happy,
            veryHappy,
            cheerLastStep
        }

        /// <summary>
        /// Character expression relative animator controller data
        /// </summary>
        [Serializable]
        public struct CharacterExpression {
            /// <summary>
            /// Target expession
            /// </summary>
            [SerializeField] private Expression _targetExpression;
            
            /// <summary>
            /// Target animator controller
            /// </summary>
            [SerializeField] private RuntimeAnimatorController _targetAnimatorController;

            /// <summary>
            /// Each entry pairs one expression with the animator controller to use for it; nothing
            /// here prevents two entries for the same expression.
            /// </summary>
            public Expression TargetExpression => _targetExpression;

            public RuntimeAnimatorController TargetAnimatorController => _targetAnimatorController;
        }
        
        /// <summary>
        /// Character expressions
        /// </summary>
        [SerializeField] private CharacterExpression[] _expressions;
        
        /// <summary>
        /// Character animator
        /// </summary>
        [SerializeField] private Animator _animator;
        
        /// <summary>
        /// Character animation controller
        /// </summary>
        [SerializeField] private UICharacterExpressionAnimationController _targetCharacter;

        /// <summary>
        /// Event relative to the animation start
        /// </summary>
        public event UIExpressionCharacterDelegate OnAnimationStart;
        
        /// <summary>
        /// Event relative to the animation end
        /// </summary>
        public event UIExpressionCharacterDelegate OnAnimationEnd;
        
        /// <summary>
        /// Event delegate
        /// </summary>
        /// <param name="character">Character scope</param>
        public delegate void UIExpressionCharacterDelegate(UIExpressionCharacter character);

        public CharacterExpression[] Expressions => _expressions;
        
        public Animator CharacterAnimator { get => _animator;
            set => _animator = value;
        }

        public UICharacterExpressionAnimationController TargetCharacter => _targetCharacter;

        private void Awake() {
            // The wrapper re-raises the controller's start and end events with itself as sender,
            // so listeners get the UIExpressionCharacter, not the inner controller.
            _targetCharacter.OnAnimationStartEvent += OnCharacterAnimationStart;
            _targetCharacter.OnAnimationEndEvent += OnCharacterAnimationEnd;
        }

        private void OnDestroy() {
            // Unsubscribing here stops the controller from keeping a reference to this destroyed
            // component and invoking it.
            _targetCharacter.OnAnimationStartEvent -= OnCharacterAnimationStart;
            _targetCharacter.OnAnimationEndEvent -= OnCharacterAnimationEnd;
        }

        /// <summary>
        /// On target character animation start routine
        /// </summary>
        public void OnCharacterAnimationStart(UICharacterExpressionAnimationController character) {
            // The controller argument is ignored; listeners always receive this wrapper.
            OnAnimationStart?.Invoke(this);
        }

        /// <summary>
        /// On target character animation end routine
        /// </summary>
        public void OnCharacterAnimationEnd(UICharacterExpressionAnimationController character) {
            OnAnimationEnd?.Invoke(this);
        }
    }
}
