/*
 * Maps each camera view to a scene transform taken from a serialized array.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.CityBuilder
{
    public class CameraViewsLocation : MonoBehaviour
    {
        [Tooltip("Serialize in order: blue, green, red, top, yellow")]
        [SerializeField] private Transform[] _cameraLocations;

        public Dictionary<ModelViews, Transform> CameraLocations { get; private set; }

        public void Init()
        {
            // The view keys depend on the array order given in the tooltip. Fewer than five
            // entries throws IndexOutOfRangeException, and each Init call rebuilds the dictionary.
            CameraLocations = new Dictionary<ModelViews, Transform>
            {
                [ModelViews.Blue] = _cameraLocations[0],
                [ModelViews.Green] = _cameraLocations[1],
                [ModelViews.Red] = _cameraLocations[2],
                [ModelViews.Top] = _cameraLocations[3],
                [ModelViews.Yellow] = _cameraLocations[4],
            };
        }
    }
}
