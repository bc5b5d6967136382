/*
 * Indexes colour setups by their colour option so that builders can look up materials by colour.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.CityBuilder
{
    public class BrickMaterials
    {
        private readonly Dictionary<BrickColoursOptions, BrickColorSetUp> BRICK_COLOR_MATERIALS;

        public BrickMaterials(BrickColorSetUp[] colors)
        {
            BRICK_COLOR_MATERIALS = new Dictionary<BrickColoursOptions, BrickColorSetUp>();

            foreach (var color in colors)
            {
                // Dictionary.Add throws ArgumentException when two setups share a colour.
                BRICK_COLOR_MATERIALS.Add(color.Color, color);
            }
        }

        public BrickColorSetUp GetColorSetup(BrickColoursOptions color)
        {
            // Throws KeyNotFoundException for a colour with no setup.
            return BRICK_COLOR_MATERIALS[color];
        }
    }
}
