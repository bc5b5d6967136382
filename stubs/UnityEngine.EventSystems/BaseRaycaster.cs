// Stand-in for UnityEngine.EventSystems.BaseRaycaster (Unity UI). Nothing is drawn, so a raycast
// finds no object.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }
}
