/*
 * Contract for a brick data model that holds colour, aspect, position and deletability. It raises
 * events for aspect changes and aspect requests, for the materials set at build time, and for
 * breaking.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder
{
    public interface IBrickModel
    {
        event UnityAction<BrickAspects> OnAspectChange;
        event UnityAction<Material, Material> OnBuiltIsSet;
        event UnityAction<BrickAspects> OnAspectDemanded;
        event UnityAction<bool> OnBrickMustBreak;
        event UnityAction OnBreakBrick;

        BrickColoursOptions CurrentColor { get; set; }
        /// <summary>
        /// The aspect is read-only through this property and is changed through SetAspect.
        /// </summary>
        BrickAspects CurrentAspect { get; }
        Vector3 Position { get; set; }
        bool IsDeletable { get; set; }
        
        /// <summary>
        /// Takes both materials, the colour and a grid-wide aspect, which matches OnBuiltIsSet
        /// carrying a pair of Materials.
        /// </summary>
        void SetBuilt(Material solid,Material trasparent, BrickColoursOptions color, BrickAspects _gridGlobalAspect);
        void SetAspect(BrickAspects aspect);
        void SendAspect();
        void SendIfBrickIsDeletable();
        void BreakBrick(bool force);
    }
}
