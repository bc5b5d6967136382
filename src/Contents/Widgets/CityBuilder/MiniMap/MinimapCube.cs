/*
 * Holds the minimap cube's transform and, after Init, a lookup of its sides by view.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.CityBuilder.MiniMap
{
    public class MinimapCube : MonoBehaviour
    {
        [SerializeField] private Transform _miniCube;
        [SerializeField] MinimapCubeSide[] _sides;

        public Transform Transform => _miniCube;
        public Dictionary<ModelViews, MinimapCubeSide> CubeSides { get; private set; }

        private void InitDictionary()
        {
            CubeSides = new Dictionary<ModelViews, MinimapCubeSide>();

            foreach (MinimapCubeSide side in _sides)
            {
                // Two sides with the same View make Add throw; CubeSides stays null until Init
                // runs.
                CubeSides.Add(side.View, side);
            }
        }

        public void Init()
        {
            InitDictionary();
        }
    }
}
