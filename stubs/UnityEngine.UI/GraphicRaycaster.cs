// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI). Nothing is drawn, so a raycast finds no
// graphic.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
    }
}
