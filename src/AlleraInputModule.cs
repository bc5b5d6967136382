/*
 * Skips standard input processing on any frame with a right-click press or two or more touches.
 */
using UnityEngine.EventSystems;

public class AlleraInputModule : StandaloneInputModule
{
    public override void Process()
    {
        if (!input.GetMouseButtonDown(1) && input.touchCount < 2)
        {
            base.Process();
        }
    }
}
