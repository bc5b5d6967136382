/*
 * Configures the city camera. Init picks the boundary set that matches the player's unlocked zones
 * level and applies its min and max to the touch camera. Lock and unlock pass straight through,
 * and MoveTo clamps the target to the boundaries before moving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.CityBuilder
{
    public class CBCameraController : MonoBehaviour {
        
        [SerializeField] private SyvoTra.MobileTouchCamera _camera;

        [SerializeField] private List<CameraBoundarySet> _boundarySets;

        public void Init() {
            var boundarySet = GetBoundarySet(GameController.Instance.UnlockedZonesLevel);
            _camera.BoundaryMin = boundarySet.BoundaryMin;
            _camera.BoundaryMax = boundarySet.BoundaryMax;
            _camera.ResetCameraBoundaries();
        }

        public void LockCamera() {
            _camera.Lock();
        }

        public void UnlockCamera() {
            _camera.Unlock();
        }

        public void MoveTo(Vector3 position, float time, float delay, Action callback) {
            var clampPosition = _camera.GetClampToBoundaries(position, true);
            _camera.CameraMovePositionAux(clampPosition, time, delay, callback);
        }

        /// <summary>
        /// Sorts the list in place by unlock level, then keeps the last set whose level is at most
        /// the current one. With levels 0, 2 and 5 and a current level of 3, it returns the level-2
        /// set. If none qualifies, the lowest set is used, and an empty list throws at index 0.
        /// </summary>
        private CameraBoundarySet GetBoundarySet(int currentUnlockLevel) {
            _boundarySets.Sort((x, y) => x.UnlockLevel.CompareTo(y.UnlockLevel));

            var closestSet = _boundarySets[0];

            foreach (var set in _boundarySets) {
                if (set.UnlockLevel <= currentUnlockLevel) {
                    closestSet = set;
                }
            }

            return closestSet;
        }

        [System.Serializable]
        public class CameraBoundarySet
        {
            [SerializeField] private int _unlockLevel;
            [SerializeField] private Vector2 _boundaryMin;
            [SerializeField] private Vector2 _boundaryMax;

            public int UnlockLevel => _unlockLevel;
            public Vector2 BoundaryMin => _boundaryMin;
            public Vector2 BoundaryMax => _boundaryMax;
        }
    }
}
