// Stands in for UnityEngine.AddressableAssets (the Addressables package): assets are looked up by key in the shipped Resources folder, a frame later.
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        /// <summary>Succeeds with the asset found under the key in Resources; fails when there is none.</summary>
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            var state = new AsyncOperationState<TObject>();
            Runtime.Post(() =>
            {
                object asset = key == null ? null : Resources.Load(key.ToString(), typeof(TObject));
                if (asset is TObject found) state.Complete(found, AsyncOperationStatus.Succeeded);
                else state.Complete(default, AsyncOperationStatus.Failed);
            });
            return new AsyncOperationHandle<TObject>(state);
        }
    }
}
