/*
 * Asset describing one view for the sidebar renders and, through NextView, the view that follows
 * it when the player steps through views.
 */
using System.Collections.Generic;
using UnityEngine;

using Grid = Contents.Widgets.CityBuilder.Grid;

namespace Contents.Widgets.CityBuilder.ViewSidebar
{
    [CreateAssetMenu(fileName = "CameraConfiguration", menuName = "Allera/BlocsCameraConfiguration", order = 1)]
    public class ModelViewCameraSetup : ScriptableObject
    {
        [Header("Global Parameters")]
        [SerializeField] private ModelViews _viewSide;

        [Header("")]
        [SerializeField] private ModelViewCameraSetup _nextCameraView;

        /// <summary>
        /// This table has no T1x4 entry, so indexing it with that type throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<ModelType, float> CAMERA_SIZES = new Dictionary<ModelType, float>
        {
            { ModelType.T2x2, 1f },
            { ModelType.T3x3, 1.65f },
            { ModelType.T4x4, 2.25f }
        };

        public ModelViews View => _viewSide;
        public ModelViewCameraSetup NextView => _nextCameraView;
    }
}
