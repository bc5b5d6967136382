using UnityEngine.EventSystems;

namespace Contents.AppletControllers.DistributionDivision {
    /// <summary>
    /// The pointer events a grid element answers: enter, down and up.
    /// </summary>
    public interface IDDPointerHandler : IPointerEnterHandler, IPointerUpHandler, IPointerDownHandler {
    }
}
