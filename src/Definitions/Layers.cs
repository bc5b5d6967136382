/*
 * Caches Unity sorting-layer IDs for six layer names so renderers can set sortingLayerID without a
 * name lookup each time; the IDs are resolved once, when the class is first used.
 */
using UnityEngine;

namespace Definitions
{
    public static class Layers
    {
        /// <summary>
        /// Each name must match a sorting layer defined in the project's tag and layer settings.
        /// </summary>
        public const string ACTIVITY = "Activity";
        public const string TOUR = "Tour";
        public const string UI = "UserInterface";
        public const string WIDGETS = "Widgets";
        public const string HELP = "HelpComponent";
        public const string MAX = "Max";
        
        public static readonly int ACTIVITY_ID = SortingLayer.NameToID(ACTIVITY);
        public static readonly int TOUR_ID = SortingLayer.NameToID(TOUR);
        public static readonly int UI_ID = SortingLayer.NameToID(UI);
        public static readonly int WIDGETS_ID = SortingLayer.NameToID(WIDGETS);
        public static readonly int HELP_ID = SortingLayer.NameToID(HELP);
        public static readonly int MAX_ID = SortingLayer.NameToID(MAX);
    }
}
