/*
 * At start, moves this object horizontally to the midpoint between the two referenced transforms'
 * x positions, keeping its own y and z.
 */
using UnityEngine;

public class PositionFollower : MonoBehaviour
{
    [SerializeField]
    private Transform _sideToFollow;
    [SerializeField]
    private Transform _lineMiddle;

    private void Start() {
        transform.position = new Vector3(Mathf.Lerp(_sideToFollow.position.x, _lineMiddle.position.x, 0.5f), transform.position.y, transform.position.z);
    }
}
