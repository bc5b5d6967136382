/*
 * Deselects every shape the controller reports as selected, at most once per frame. A flag set on
 * use blocks further calls until a coroutine clears it at the end of the frame. Init must run
 * before DeselectAll.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

namespace Contents.Widgets.Geopla.Others
{
    public class GPDeselectableZone : MonoBehaviour
    {
        private bool _usedOnCurrentFrame = false;
        public bool IsUsedThisFrame
        {
            get => _usedOnCurrentFrame;
        }
        
        private GPGeoplaController _geoplaController;

        public void Init(GPGeoplaController geoplaController)
        {
            _geoplaController = geoplaController;
        }

        public void DeselectAll()
        {
            if (_usedOnCurrentFrame)
            {
                StartCoroutine(DelayedUseOnFrameReset());
                return;
            }

            _usedOnCurrentFrame = true;
            List<Shape.GPShape> deSelectList = new List<Shape.GPShape>(_geoplaController.SelectedShapes);

            for (int i = 0; i < deSelectList.Count; i++)
            {
                deSelectList[i].Deselect();
            }
            StartCoroutine(DelayedUseOnFrameReset());
        }

        /// <summary>
        /// Sets the flag without starting the reset, so the flag clears only after a later
        /// DeselectAll call starts one.
        /// </summary>
        public void DisableDuringCurrentFrame()
        {
            _usedOnCurrentFrame = true;
        }

        private IEnumerator DelayedUseOnFrameReset()
        {
            yield return new WaitForEndOfFrame();
            _usedOnCurrentFrame = false;
        }
    }
}
