/*
 * Holds only a serialized TestingSession reference assigned in the Inspector.
 */
using UnityEngine;

public class WebGLBuildInitializer : MonoBehaviour
{
    [SerializeField] private TestingSession _testingSession = default;

}
