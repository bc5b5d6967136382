// Stand-in for Unity's Addressables and its ResourceManagement types (Unity package): no asset
// bundles ship, so an addressable sprite or audio clip loads as a blank placeholder named by its key
// on the next frame; other asset types fail to load; a scene loads through SceneManager.
using System;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.SceneManagement;

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(object key)
        {
            var handle = new AsyncOperationHandle<T>(new AsyncOperationHandle<T>.Operation());
            var name = key?.ToString() ?? "";
            object asset = typeof(T) == typeof(Sprite) ? Sprite.Blank(name) : typeof(T) == typeof(AudioClip) ? new AudioClip { name = name } : null;
            Runtime.Post(() => handle.operation.Finish(asset == null ? default : (T)asset, asset != null));
            return handle;
        }

        public static AsyncOperationHandle<SceneInstance> LoadSceneAsync(object key, LoadSceneMode loadMode = LoadSceneMode.Single, bool activateOnLoad = true, int priority = 100)
        {
            var handle = new AsyncOperationHandle<SceneInstance>(new AsyncOperationHandle<SceneInstance>.Operation());
            var name = key is IResourceLocation location ? location.PrimaryKey : key?.ToString();
            Runtime.Post(() =>
            {
                SceneManager.LoadScene(name, loadMode);
                handle.operation.Finish(new SceneInstance { Scene = SceneManager.GetSceneByName(name) }, true);
            });
            return handle;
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
        public AsyncOperationHandle<T> LoadAssetAsync<T>() => Addressables.LoadAssetAsync<T>(m_AssetGUID);
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public enum AsyncOperationStatus { None, Succeeded, Failed }

    public struct AsyncOperationHandle<TObject>
    {
        internal class Operation
        {
            public TObject result;
            public AsyncOperationStatus status;
            public Action<AsyncOperationHandle<TObject>> completed;
            public void Finish(TObject value, bool succeeded)
            {
                result = value;
                status = succeeded ? AsyncOperationStatus.Succeeded : AsyncOperationStatus.Failed;
                completed?.Invoke(new AsyncOperationHandle<TObject>(this));
            }
        }

        internal readonly Operation operation;
        internal AsyncOperationHandle(Operation operation) { this.operation = operation; }

        public TObject Result => operation.result;
        public AsyncOperationStatus Status => operation.status;
        public bool IsDone => operation.status != AsyncOperationStatus.None;

        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { if (IsDone) value(this); else operation.completed += value; }
            remove { operation.completed -= value; }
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
