/*
 * Exposes Addressables scene loading through the IAddressablesLoader interface, so callers can
 * depend on an instance instead of the static Addressables class. Each overload passes its
 * arguments through unchanged and returns the library's handle.
 */
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace Core.AddressablesUtils
{
    public class AddressablesLoader : IAddressablesLoader
    {
        /// <summary>
        /// The defaults replace the open scenes, activate the new scene on completion and use
        /// priority 100.
        /// </summary>
        public AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true,
            int priority = 100)
        {
            return Addressables.LoadSceneAsync(key, loadMode, activateOnLoad, priority);
        }

        public AsyncOperationHandle<SceneInstance> LoadSceneAsync(IResourceLocation location, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true,
            int priority = 100)
        {
            return Addressables.LoadSceneAsync(location, loadMode, activateOnLoad, priority);
        }
    }
}
