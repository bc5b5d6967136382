/*
 * Spawns one character prefab chosen by the inputs and plays its expressions at random positions.
 * OnInputsAreSet checks that Inputs is an ExpressionsInputs, instantiates the prefab indexed by
 * the character enum under _charactersParent, and relays that instance's animation start and end
 * notifications as this component's events. PlayExpression depends on that instance, so it needs
 * inputs to be set first.
 */
using System;
using Core.UI.Others;
using static Definitions.General;
using UnityEngine;

namespace Core.UI.Components
{
    public class UICharacterExpressionsComponent : UIComponent
    {
        [Serializable]
        public struct ExpressionsInputs
        {
            [SerializeField]
            public UIExpressionCharacter.Character _character;
            /// <summary>
            /// PositionsRange is read only at indices 0 and 1, as opposite corners of the area
            /// where the character may appear.
            /// </summary>
            [SerializeField]
            Transform[] _positionsRange;

            public UIExpressionCharacter.Character CharacterType => _character;

            public Transform[] PositionsRange => _positionsRange;
        }

        public event VoidDelegate OnAnimationEnded;
        public event VoidDelegate OnAnimationStart;

        [SerializeField]
        Transform _charactersParent;

        ExpressionsInputs _inputs;
        [SerializeField]
        UIExpressionCharacter[] _characterExpressions;
        
        UIExpressionCharacter _targetCharacterExpressions;

        /// <summary>
        /// Each entry whose TargetExpression matches gets its animator controller swapped in, the
        /// character moved to a random x,y between the two range transforms (z kept), and the
        /// animator object activated. If several entries match, the last one wins; if none match,
        /// nothing changes.
        /// </summary>
        public void PlayExpression(UIExpressionCharacter.Expression expression)
        {
            for (var i = 0; i < _targetCharacterExpressions.Expressions.Length; i++)
            {
                if (_targetCharacterExpressions.Expressions[i].TargetExpression != expression)
                    continue;
                
                var newPosition = new Vector3(UnityEngine.Random.Range(_inputs.PositionsRange[0].position.x, _inputs.PositionsRange[1].position.x), UnityEngine.Random.Range(_inputs.PositionsRange[0].position.y, _inputs.PositionsRange[1].position.y), _targetCharacterExpressions.TargetCharacter.transform.position.z);

                _targetCharacterExpressions.CharacterAnimator.runtimeAnimatorController = _targetCharacterExpressions.Expressions[i].TargetAnimatorController;
                _targetCharacterExpressions.TargetCharacter.transform.position = newPosition;
                _targetCharacterExpressions.CharacterAnimator.gameObject.SetActive(true);
            }
        }
        
        protected override void OnInputsAreSet()
        {
            base.OnInputsAreSet();

            if (Inputs.GetType() != typeof(ExpressionsInputs))
                throw new Exception("Invalid conversion!, input parameter must be Expression inputs type");

            _inputs._character = UIExpressionCharacter.Character.Newt;
            var expressionInputs = _inputs = (ExpressionsInputs)Inputs;
            // The enum's integer value indexes _characterExpressions, so the array order must
            // follow the enum. Each call instantiates and subscribes to another character.
            _targetCharacterExpressions = Instantiate(_characterExpressions[(int)expressionInputs.CharacterType], _charactersParent);
            _targetCharacterExpressions.OnAnimationStart += OnExpressionAnimationStart;
            _targetCharacterExpressions.OnAnimationEnd += OnExpressionAnimationEnd;
        }

        public void OnExpressionAnimationStart(UIExpressionCharacter character)
        {
            OnAnimationStart?.Invoke();
        }

        public void OnExpressionAnimationEnd(UIExpressionCharacter character)
        {
            OnAnimationEnded?.Invoke();
        }
    }
}
