/*
 * Each frame, moves the parallax object by the device accelerometer's x and y, scaled by 2.5.
 */
using UnityEngine;

public class FaceParalaxDirector : MonoBehaviour
{
    [SerializeField]
    private GameObject _parallaxController;

    // Update is called once per frame
    void Update()
    {
        _parallaxController.transform.localPosition = new Vector3(Input.acceleration.x * 2.5f, (Input.acceleration.y) * (2.5f), 0);
    }
}
