/*
 * Base class that wraps one Animator and an inspector-set list of parameter names with their
 * types. Subclasses call the typed ChangeParameter overloads with entries looked up by index.
 */
using UnityEngine;

namespace Contents.AppletControllers.Fair.F3
{
    public class F3AnimatorController : MonoBehaviour
    {
        [SerializeField] private Animator _animator;
        [SerializeField] private AnimatorParameter[] _parameters;


        public AnimatorParameter[] Parameters => _parameters;
        public Animator Animator => _animator;


        #region Methods
        /// <summary>
        /// Each overload sets the Animator only when type equals its own kind. A mismatch between
        /// the configured Type and the overload chosen makes the call do nothing.
        /// </summary>
        public void ChangeParameter(string name, ParameterType type)
        {
            if (type == ParameterType.triggerType)
            {
                Animator.SetTrigger(name);
            }
        }

        public void ChangeParameter(string name, ParameterType type, bool state)
        {
            if (type == ParameterType.boolType)
            {
                Animator.SetBool(name, state);
            }
        }

        public void ChangeParameter(string name, ParameterType type, int value)
        {
            if (type == ParameterType.intType)
            {
                Animator.SetInteger(name, value);
            }
        }

        public void ChangeParameter(string name, ParameterType type, float value)
        {
            if (type == ParameterType.floatType)
            {
                Animator.SetFloat(name, value);
            }
        }
        #endregion

        #region Structures
        /// <summary>
        /// Selects which ChangeParameter overload acts; the type is stored per parameter in
        /// AnimatorParameter.
        /// </summary>
        public enum ParameterType
        {
            boolType,
            triggerType,
            intType,
            floatType
        }

        [System.Serializable]
        public struct AnimatorParameter
        {
            [SerializeField] private string _name;
            [SerializeField] private ParameterType _type;

            public string Name => _name;
            public ParameterType Type => _type;
        }
        #endregion
    }
}
