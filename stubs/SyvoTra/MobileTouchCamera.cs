// Stand-in for the Mobile Touch Camera asset (touch pan and zoom camera, here in namespace SyvoTra):
// keeps its pan limits and lock state and moves its transform, clamped to the limits; no touch input is read.
using System;
using System.Collections;
using UnityEngine;

namespace SyvoTra
{
    public class MobileTouchCamera : MonoBehaviour
    {
        public enum Axes3D { XY, XZ, XYZ }

        public Axes3D CameraAxes { get; set; } = Axes3D.XZ;
        public Vector2 BoundaryMin { get; set; } = new Vector2(-1000, -1000);
        public Vector2 BoundaryMax { get; set; } = new Vector2(1000, 1000);
        public bool IsLocked { get; private set; }
        public bool IsDraggingObject { get; private set; }

        public void ResetCameraBoundaries()
        {
            transform.position = GetClampToBoundaries(transform.position, true);
        }

        public void Lock() => IsLocked = true;

        public void Unlock() => IsLocked = false;

        public void OnDragSceneObject() => IsDraggingObject = true;

        /// <summary>Clamps a position into the pan limits, on x/y (XYZ) or x/z (other modes).</summary>
        public Vector3 GetClampToBoundaries(Vector3 newPosition, bool includeSpringBackMargin = false)
        {
            newPosition.x = Mathf.Clamp(newPosition.x, BoundaryMin.x, BoundaryMax.x);
            if (CameraAxes == Axes3D.XYZ)
                newPosition.y = Mathf.Clamp(newPosition.y, BoundaryMin.y, BoundaryMax.y);
            else
                newPosition.z = Mathf.Clamp(newPosition.z, BoundaryMin.y, BoundaryMax.y);
            return newPosition;
        }

        /// <summary>Moves the camera to a position over time after a delay, then calls back.</summary>
        public void CameraMovePositionAux(Vector3 position, float time, float delay, Action callback)
        {
            StartCoroutine(MoveTo(position, time, delay, callback));
        }

        private IEnumerator MoveTo(Vector3 position, float time, float delay, Action callback)
        {
            if (delay > 0)
                yield return new WaitForSeconds(delay);
            var start = transform.position;
            for (float t = 0; t < time; t += Time.deltaTime)
            {
                transform.position = Vector3.Lerp(start, position, t / time);
                yield return null;
            }
            transform.position = position;
            callback?.Invoke();
        }
    }
}
