/*
 * Shows or hides a city visualizer object. While it is shown, picking and the camera on the shared
 * GameController are locked, and they are unlocked one frame after it is hidden.
 */
using System.Collections;
using UnityEngine;

namespace Core.Game.City
{
    public class CityVisualizerButton : MonoBehaviour
    {
        [SerializeField] private GameObject _cityVisualizer;

        public void ToggleCityVisualizer()
        {
            var newState = !_cityVisualizer.activeSelf;

            _cityVisualizer.SetActive(newState);

            if (newState)
            {
                CityBuilder.GameController.Instance.PickableSystem.DeselectLastPickedObject(true);
                CityBuilder.GameController.Instance.CameraController.LockCamera();
                CityBuilder.GameController.Instance.PickableSystem.Locked = true;
            }
            else
            {
                // Runs on the GameController rather than on this component, so the unlock still
                // happens if this object is deactivated.
                CityBuilder.GameController.Instance.StartCoroutine(UnlockNextFrame());
            }
        }

        IEnumerator UnlockNextFrame()
        {
            // Waits one frame so that input handled in the frame the visualizer closes still finds
            // picking and the camera locked.
            yield return null;

            CityBuilder.GameController.Instance.PickableSystem.Locked = false;
            CityBuilder.GameController.Instance.CameraController.UnlockCamera();
        }
    }
}
