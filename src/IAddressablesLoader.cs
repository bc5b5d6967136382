/*
 * Abstraction over Addressables scene loading, either by key or by resource location, that returns
 * the async operation handle.
 */
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.ResourceManagement.ResourceProviders;

public interface IAddressablesLoader
{
    /// <summary>
    /// By default the scene loads in single mode, activates on load and uses priority 100; single
    /// mode replaces the scenes that are open.
    /// </summary>
    AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100);
    AsyncOperationHandle<SceneInstance> LoadSceneAsync(IResourceLocation location, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100);
}
