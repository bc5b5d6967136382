/*
 * Hides its game object at startup unless running a development build.
 */
using UnityEngine;

public class DevBuildAutoVisibility : MonoBehaviour
{
    private void Awake()
    {
        gameObject.SetActive(Debug.isDebugBuild);
    }
}
