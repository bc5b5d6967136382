/*
 * Tests whether an object lies inside a world-space rectangle whose lower-left corner is one
 * transform and whose upper-right corner is another. An object found outside is either destroyed
 * or moved back to a given position. Instance exposes the last DraggableBounds to run Awake.
 */
using UnityEngine;

public class DraggableBounds : MonoBehaviour
{
    [SerializeField] Transform _leftPoint;
    [SerializeField] Transform _rightPoint;

    static DraggableBounds _instance;

    public Vector2 MaxPosition { get { return _rightPoint.position; } }
    public Vector2 MinPosition { get { return _leftPoint.position; } }

    public static DraggableBounds Instance { get { return _instance; } }
    public Transform LeftPoint { get => _leftPoint; set => _leftPoint = value; }
    public Transform RightPoint { get => _rightPoint; set => _rightPoint = value; }

    private void Awake()
    {
        _instance = this;
    }

    public bool CheckBounds(GameObject g, bool automaticDelete, Vector3 returnPosition)
    {
        Vector3 g_pos = g.transform.position;

        bool outOfBounds = false;

        // Positions exactly on an edge count as out of bounds.
        if (g_pos.x <= _leftPoint.position.x || g_pos.y <= _leftPoint.position.y || g_pos.x >= _rightPoint.position.x || g_pos.y >= _rightPoint.position.y)
        {
            outOfBounds = true;
        }

        if (automaticDelete && outOfBounds)
        {
            Destroy(g);
        }
        else
        {
            // Objects out of bounds are moved back only when they are not being destroyed.
            if (outOfBounds)
                g.transform.position = returnPosition;
        }

        return outOfBounds;
    }
}
