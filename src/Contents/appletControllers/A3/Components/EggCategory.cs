/*
 * Holds fixed egg settings: a preset table, a per-tray maximum of 10 and a shared
 * EggTrayParameters instance.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;

namespace Contents.AppletControllers.A3.Components
{
    public class EggCategory
    {
        /// <summary>
        /// Keys 0 to 12 map to 1, 2 or 3 and never decrease; any other key throws on lookup.
        /// </summary>
        public readonly Dictionary<int, int> EGGS_CONSTRAIN_PRESETS = new Dictionary<int, int>
        {
            { 0 , 1},
            { 1 , 1},
            { 2 , 1},
            { 3 , 1},
            { 4 , 2},
            { 5 , 2},
            { 6 , 2},
            { 7 , 3},
            { 8 , 3},
            { 9 , 3},
            { 10, 3},
            { 11, 3},
            { 12, 3}
        };
        
        public readonly int MAX_EGGS_PER_TRAY = 10;
        public readonly EggTrayParameters EGG_TRAY_PARAMETERS = new EggTrayParameters();
    }
}
