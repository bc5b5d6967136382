/*
 * Pairs an Addressables sprite reference with a list of category objects and loads the sprite on
 * demand. LoadAsync queues the caller's callback, then either reuses the reference's existing
 * operation handle or starts a new load, and subscribes OnCompleted to it. On success, OnCompleted
 * hands the loaded sprite to every queued callback and empties the queue. On failure it only logs,
 * leaving the queue in place for a later successful load.
 */
using System;
using System.Collections.Generic;
using MyBox;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using CategorizedSprite.Categories;

namespace CategorizedSprite
{
    [Serializable]
    public class CategorizedSprite
    {
        /// <summary>
        /// SerializeReference lets one list hold different SpriteCategory subclasses, each saved
        /// with its own fields. MyBox's ReadOnly shows the list in the inspector without letting it
        /// be edited there.
        /// </summary>
        [SerializeReference, ReadOnly] private List<SpriteCategory> _categories = new List<SpriteCategory>();
        [SerializeField] private AssetReference _targetSprite;
        
        /// <summary>
        /// Not saved by Unity: it is private and has no SerializeField. Every load started through
        /// this instance shares it.
        /// </summary>
        private List<Action<Sprite>> _onLoadedCallbacks = new List<Action<Sprite>>();

        public AssetReference TargetSprite => _targetSprite;
        public List<SpriteCategory> Categories => _categories;

        /// <summary>
        /// A call starts a load, or reuses the one already started; callbacks waiting in the list
        /// are run by whichever load succeeds first.
        /// </summary>
        public void LoadAsync(Action<Sprite> onLoadedCallback)
        {
            _onLoadedCallbacks.Add(onLoadedCallback);
            // IsValid is true while a load started on this reference has not been released.
            // Convert retypes that handle, so the running or finished operation is reused instead
            // of loading again.
            var handle = TargetSprite.OperationHandle.IsValid()
                ? TargetSprite.OperationHandle.Convert<Sprite>()
                : TargetSprite.LoadAssetAsync<Sprite>();
            // Each call adds one more subscription. A handle that has already finished runs
            // Completed at once, so a caller arriving after the load still gets the sprite. Once
            // the first successful run empties the list, later runs for the same handle find
            // nothing to invoke.
            handle.Completed += OnCompleted;
        }

        private void OnCompleted(AsyncOperationHandle<Sprite> asyncOperation)
        {
            switch (asyncOperation.Status)
            {
                case AsyncOperationStatus.Succeeded:
                    foreach (var onLoadedCallback in _onLoadedCallbacks)
                    {
                        onLoadedCallback?.Invoke(asyncOperation.Result);
                    }

                    // Emptying the list stops a callback from running again on a later load
                    // through this instance.
                    _onLoadedCallbacks.Clear();
                    break;
                // Callbacks stay queued here and run on the next load that succeeds.
                case AsyncOperationStatus.Failed:
                    Debug.LogError("Addressables loading failed - Is the sprite marked as an addressable?");
                    break;
                default:
                    Debug.LogError("Something went wrong");
                    break;
            }
        }
    }
}
