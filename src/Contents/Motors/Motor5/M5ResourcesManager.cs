/*
 * Holds Motor5 scene objects for a comparison sign, a sliced circle and a card container. The
 * comparison is driven through a serializable struct. SetComparision turns the sign about the Y
 * axis, and EnableComparision shows or hides its object. The two calls are independent and can
 * come in either order.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor5
{
    public class M5ResourcesManager : MonoBehaviour
    {
        [Serializable]
        public struct HigherLowerComparision
        {
            [SerializeField]
            private GameObject _object;

            [SerializeField]
            private Transform _transform;

            /// <summary>
            /// true applies a 180° Y rotation, which mirrors the sign, and false resets it to 0.
            /// Both members are setter-only, so the current direction and visibility cannot be read
            /// back.
            /// </summary>
            public bool BigToSmall { set { _transform.localEulerAngles = new Vector3(0, value ? 180 : 0, 0); } }
            public bool Enabled { set { _object.SetActive(value); } }
        }

        [SerializeField]
        private HigherLowerComparision _higherLowerComparision;

        [SerializeField]
        private GameObject _slicedCirle;

        [SerializeField]
        private RectTransform _tabernCardsContainer;

        /// <summary>
        /// Because the argument defaults to false, a call with no argument restores the unrotated
        /// orientation.
        /// </summary>
        public void SetComparision(bool bigToSmall = false)
        {
            _higherLowerComparision.BigToSmall = bigToSmall;
        }

        public void EnableComparision(bool enable)
        {
            _higherLowerComparision.Enabled = enable;
        }

        public GameObject SlicedCircle
        {
            get { return _slicedCirle; }
        }

        public RectTransform TabernCardsContainer
        {
            get { return _tabernCardsContainer; }
        }
    }
}
