using UnityEngine;

namespace Core.ManipulativeZone.Trash
{
    /// <summary>
    /// A bin of the manipulative zone; the trash controller shows only the root of the current one.
    /// </summary>
    public interface ITrash : IHasRootGameObject
    {
    }
}
