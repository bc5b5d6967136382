/*
 * Shared lookup tables and settings for the city builder: camera sizes per model type, colours for
 * bricks and views, camera rotations per view, and the frame delay for sidebar view updates. A
 * lookup with a key missing from a table throws KeyNotFoundException.
 */
using CleanProject.Scripts.Core;
using UnityEngine;
using System.Collections.Generic;

using Grid = Contents.Widgets.CityBuilder.Grid;

namespace Contents.Widgets.CityBuilder
{
    public class W8Utils
    {
        /// <summary>
        /// ViewRenderer reads this table for its orthographic size; T1x4 shares the T4x4 size.
        /// </summary>
        public static readonly Dictionary<ModelType, float> CAMERA_SIZES = new Dictionary<ModelType, float>
        {
            { ModelType.T2x2, 1.14f },
            { ModelType.T3x3, 1.75f },
            { ModelType.T4x4, 2.25f },
            { ModelType.T1x4, 2.25f }
        };

        public static Dictionary<BrickColoursOptions, Color32> BrickColours { get; } = new Dictionary<BrickColoursOptions, Color32>()
        {
            { BrickColoursOptions.Blue, new Color32( 105, 238, 255, 255 ) },
            { BrickColoursOptions.Yellow, new Color32( 246, 243, 94, 255 ) },
            { BrickColoursOptions.Red, new Color32( 255, 133, 133, 255 ) },
            { BrickColoursOptions.Black, new Color32( 0, 0, 0, 255 ) },
            { BrickColoursOptions.Green, new Color32( 135, 243, 123, 255 ) }
        };

        /// <summary>
        /// Has no YellowRedPerspective entry, unlike CameraRotationByView.
        /// </summary>
        public static Dictionary<ModelViews, Color32> ColoursByView { get; } = new Dictionary<ModelViews, Color32>() 
        { 
            {ModelViews.Blue,  new Color32( 5, 231, 255, 255 ) },  
            { ModelViews.Yellow,  new Color32( 226, 235, 8, 255 ) },
            { ModelViews.Red,  new Color32( 255, 10, 4, 255 ) },
            { ModelViews.Green,  new Color32( 27, 255, 0, 255 ) },
            { ModelViews.Top,  new Color32( 219, 219, 219, 219 ) }
        };

        /// <summary>
        /// Euler angles in degrees: the four side views differ only in yaw, in steps of 90, and Top
        /// pitches 90 about x.
        /// </summary>
        public static Dictionary<ModelViews, Vector3> CameraRotationByView { get; } = new Dictionary<ModelViews, Vector3>()
        {
            { ModelViews.Blue, new Vector3( 0, 180, 0 ) },
            { ModelViews.Yellow, new Vector3( 0, 90, 0 ) },
            { ModelViews.Red, new Vector3( 0, 0, 0 ) },
            { ModelViews.Green, new Vector3( 0, 270, 0 ) },
            { ModelViews.Top, new Vector3( 90, 0, 0 ) },

            { ModelViews.YellowRedPerspective, new Vector3( 45, 45, 0 ) }
        };

        public static Dictionary<UpdateSpeeds, int> UpdateSpeedsFramesRatio { get; } = new Dictionary<UpdateSpeeds, int>()
        {
            { UpdateSpeeds.Efficient, 5 },
            { UpdateSpeeds.SeeShadowOnViews, 4 }
        };

        /// <summary>
        /// Starts equal to the Efficient entry. ChangeFrameUpdateRatio replaces it with the mapped
        /// count, and ViewsSidebar waits this many end-of-frames before rendering.
        /// </summary>
        public static int FrameUpdateRatio { get; private set; } = 5; 

        public const int CELL_SIZE = 1;

        public static void ChangeFrameUpdateRatio(UpdateSpeeds newSpeed)
        {
            // An UpdateSpeeds value missing from the table throws here and leaves the ratio
            // unchanged.
            FrameUpdateRatio = UpdateSpeedsFramesRatio[newSpeed];
        }


        public static bool IsTouchScreen() { return false; }
    }
}
