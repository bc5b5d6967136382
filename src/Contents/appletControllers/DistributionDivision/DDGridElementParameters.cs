/*
 * Exposes inspector-set layout values for grid elements: a bounds number and two anchor
 * transforms.
 */
using UnityEngine;

namespace Contents.AppletControllers.DistributionDivision
{
    public class DDGridElementParameters : MonoBehaviour
    {
        [SerializeField] private Transform _gridElementInitialAnchor;
        [SerializeField] private float _gridElementBounds;
        [SerializeField] private Transform _shuttleElementInitialAnchor;

        public float GridElementBounds => _gridElementBounds;
        /// <summary>
        /// Read from the anchor's localPosition on each access, so moving the anchor changes later
        /// results.
        /// </summary>
        public Vector3 GridElementInitialAnchor => _gridElementInitialAnchor.localPosition;
        public Vector3 GridElementInShuttleInitialAnchor => _shuttleElementInitialAnchor.localPosition;
    }
}
