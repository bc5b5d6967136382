using System.Collections.Generic;
using UnityEngine;

namespace Definitions
{
    /// <summary>
    /// Colours shared by the activities and menus: feedback, sprite palette, backgrounds and the
    /// colour of each school course.
    /// </summary>
    public static class Colors
    {
        public static readonly Color CORRECT = new Color32(76, 175, 80, 255);
        public static readonly Color INCORRECT = new Color32(229, 57, 53, 255);

        /// <summary>
        /// Colours given to generated sprites (shapes, cubes, series).
        /// </summary>
        public static readonly List<Color> VARIATION_SPRITE_COLOR_PALETTE = new List<Color>
        {
            new Color32(229, 57, 53, 255),
            new Color32(30, 136, 229, 255),
            new Color32(253, 216, 53, 255),
            new Color32(67, 160, 71, 255),
            new Color32(142, 36, 170, 255),
            new Color32(251, 140, 0, 255),
            new Color32(216, 27, 96, 255),
            new Color32(0, 172, 193, 255)
        };

        /// <summary>
        /// Soft colours for the activity backgrounds.
        /// </summary>
        public static readonly List<Color> BACKGROUND_COLORS = new List<Color>
        {
            new Color32(187, 222, 251, 255),
            new Color32(200, 230, 201, 255),
            new Color32(255, 236, 179, 255),
            new Color32(225, 190, 231, 255),
            new Color32(255, 205, 210, 255)
        };

        public static readonly Color COURSE_NON_SET_COLOR = new Color32(158, 158, 158, 255);

        private static readonly Color[] COURSE_COLORS =
        {
            new Color32(255, 167, 38, 255),
            new Color32(102, 187, 106, 255),
            new Color32(66, 165, 245, 255),
            new Color32(171, 71, 188, 255),
            new Color32(239, 83, 80, 255),
            new Color32(38, 198, 218, 255),
            new Color32(255, 202, 40, 255),
            new Color32(141, 110, 99, 255),
            new Color32(120, 144, 156, 255)
        };

        /// <summary>
        /// The colour of a course by its index (its intValue: P3 to P5, then 1EP to 6EP).
        /// </summary>
        public static Color GetCourseColor(int course) => COURSE_COLORS[course];
    }
}
