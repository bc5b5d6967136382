/*
 * Turns an input type into a live input object. Init builds a type-to-prefab map from the
 * inspector list. GetInput creates at most one instance per type under the container, reuses it
 * afterwards, and keeps only the requested type active.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MRN
{
    public class MRNInputHandler : MonoBehaviour
    {
        public enum InputType
        {
            SingleValue,
        }
        
        [SerializeField] private InputCompositionType[] _inputCompositions = null;
        [SerializeField] private Transform _inputsContainer = null;

        private Dictionary<InputType, MRNInput> _inputTypesToInputPrefab = new Dictionary<InputType, MRNInput>();

        private Dictionary<InputType, MRNInput> _instantiatedInputs = new Dictionary<InputType, MRNInput>();
        
        public void Init()
        {
            CreateInputTypes();
        }

        private void CreateInputTypes()
        {
            // A type listed twice in _inputCompositions makes Dictionary.Add throw.
            _inputTypesToInputPrefab = new Dictionary<InputType, MRNInput>();

            foreach (InputCompositionType inputCompositionType in _inputCompositions)
            {
                _inputTypesToInputPrefab.Add(inputCompositionType.Type, inputCompositionType.Prefab);
            }
        }

        public MRNInput GetInput(InputType type)
        {
            // The first request for a type creates its instance, and later requests return the
            // same object.
            MRNInput input = _instantiatedInputs.ContainsKey(type) ? _instantiatedInputs[type] : InstantiateInput(type);
            EnableCurrentInputType(type);
            return input;
        }

        private void EnableCurrentInputType(InputType type)
        {
            // Only instances that already exist are visited, so types that were never requested
            // have nothing to disable.
            foreach (var instantiatedInput in _instantiatedInputs)
            {
                if (instantiatedInput.Key == type)
                {
                    instantiatedInput.Value.Enable();
                }
                else
                {
                    instantiatedInput.Value.Disable();
                }
            }
        }

        private MRNInput InstantiateInput(InputType type)
        {
            // The prefab's RootGameObject is cloned, not the MRNInput itself. The MRNInput
            // component must therefore sit on that root for GetComponent to find it. A type
            // missing from the prefab map throws KeyNotFoundException.
            var input = Instantiate(_inputTypesToInputPrefab[type].RootGameObject, _inputsContainer).GetComponent<MRNInput>();
            _instantiatedInputs.Add(type, input);
            return input;
        }

        [System.Serializable]
        private struct InputCompositionType
        {
            [SerializeField] private InputType _type;
            [SerializeField] private MRNInput _prefab;

            public MRNInput Prefab => _prefab;
            public InputType Type => _type;
        }
    }
}
