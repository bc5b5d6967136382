using UnityEngine;

namespace Contents.Tools
{
    /// <summary>
    /// The area the activity's draggable objects move in; callers work in its local space.
    /// </summary>
    public class ProDraggableBounds : MonoBehaviour
    {
    }
}
