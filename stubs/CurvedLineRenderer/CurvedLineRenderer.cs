// Stands in for the Curved Line Renderer scripts (CurvedLineRenderer, CurvedLinePoint): nothing is drawn; the renderer keeps whether it computes its points at run time.
using UnityEngine;

public class CurvedLineRenderer : MonoBehaviour
{
    public bool CalculatesPointsAtRuntime { get; private set; }

    public void ForceRuneTimePointsCalculus(bool state)
    {
        CalculatesPointsAtRuntime = state;
    }
}

public class CurvedLinePoint : MonoBehaviour
{
}
