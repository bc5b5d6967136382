/*
 * Exposes the root GameObject that stands for this object in the scene.
 */
using UnityEngine;

namespace Core.ManipulativeZone
{
    public interface IHasRootGameObject
    {
        GameObject RootGameObject { get; }
    }
}
