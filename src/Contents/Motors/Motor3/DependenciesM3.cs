/*
 * Holds the Motor3 collaborators that are assigned in the Unity inspector and exposes them as
 * read-only properties, so variation blocks reach the generators, resources and controller through
 * one object. Utils differs from the others: it is created with new and is not serialized.
 */
using UnityEngine;

namespace Contents.Motors.Motor3
{
    public class DependenciesM3 : MonoBehaviour
    {
        public ImageAttributes ImageGenerator => _imageGenerator;
        public NumberGenerator NumberGenerator => _numberGenerator;
        public OperationGenerator OperationGenerator => _operationGenerator;
        public ResourcesManagerM3 ResourcesM3 => _resourcesM3;
        public M3Utils Utils { get; private set; } = new M3Utils();
        public Motor3_controller Motor3 => _motor3;

        [SerializeField] ImageAttributes _imageGenerator;
        [SerializeField] NumberGenerator _numberGenerator;
        [SerializeField] OperationGenerator _operationGenerator;
        [SerializeField] ResourcesManagerM3 _resourcesM3;
        [SerializeField] Motor3_controller _motor3;
    }
}
