// Stands in for UnityEngine.AddressableAssets (the Addressables package): assets are looked up by key in the shipped Resources folder, a frame later;
// no asset bundles ship, so a sprite or audio clip that is not there loads as a blank placeholder named by its key; a scene loads through SceneManager.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        /// <summary>Succeeds with the asset found under the key in Resources (or a blank sprite or clip); fails when there is none.</summary>
        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            var state = new AsyncOperationState<TObject>();
            Runtime.Post(() =>
            {
                object asset = key == null ? null : Resources.Load(key.ToString(), typeof(TObject));
                if (asset == null && key != null && typeof(TObject) == typeof(Sprite)) asset = Sprite.Blank(key.ToString());
                if (asset == null && key != null && typeof(TObject) == typeof(AudioClip)) asset = new AudioClip { name = key.ToString() };
                if (asset is TObject found) state.Complete(found, AsyncOperationStatus.Succeeded);
                else state.Complete(default, AsyncOperationStatus.Failed);
            });
            return new AsyncOperationHandle<TObject>(state);
        }

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            var state = new AsyncOperationState<SceneInstance>();
            var name = key is IResourceLocation location ? location.PrimaryKey : key?.ToString();
            Runtime.Post(() =>
            {
                SceneManager.LoadScene(name, loadMode);
                state.Complete(new SceneInstance { Scene = SceneManager.GetSceneByName(name) }, AsyncOperationStatus.Succeeded);
            });
            return new AsyncOperationHandle<SceneInstance>(state);
        }

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(IResourceLocation location, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100) =>
            LoadSceneAsync((object)location, loadMode, activateOnLoad, priority);
    }

    [Serializable]
    public class AssetReference
    {
        [SerializeField] private string m_AssetGUID = "";
        public AssetReference() { }
        public AssetReference(string guid) { m_AssetGUID = guid; }
        public object RuntimeKey => m_AssetGUID;
        /// <summary>The load this reference started; invalid until the first.</summary>
        public AsyncOperationHandle OperationHandle { get; private set; }

        /// <summary>A reference loads once: a second call logs an error and gives an invalid handle.</summary>
        public AsyncOperationHandle<T> LoadAssetAsync<T>()
        {
            if (OperationHandle.IsValid())
            {
                Debug.LogError("Attempting to load AssetReference that has already been loaded.");
                return default;
            }
            var handle = Addressables.LoadAssetAsync<T>(m_AssetGUID);
            OperationHandle = handle;
            return handle;
        }
    }
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
    public interface IResourceLocation
    {
        string PrimaryKey { get; }
    }
}

namespace UnityEngine.ResourceManagement.ResourceProviders
{
    public struct SceneInstance
    {
        public Scene Scene { get; internal set; }
    }
}
