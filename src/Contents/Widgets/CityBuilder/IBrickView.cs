using UnityEngine;
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder
{
    /// <summary>
    /// View side of a brick; it raises requests and the model answers through its own events.
    /// </summary>
    public interface IBrickView
    {
        event UnityAction OnAspectModified;
        event UnityAction OnBrickMustShow;
        event UnityAction OnBrickGhostMustShow;
        event UnityAction OnBrickMustHide;
        event UnityAction OnAspectIsDemanded;
        event UnityAction OnIsBrickDeletableInfoIsDemanded;
        /// <summary>
        /// Raised with the world position once the view has been positioned.
        /// </summary>
        event UnityAction<Vector3> OnPositionIsSetted;

        /// <summary>
        /// Materials set by SetMaterials; Ghost and Wireframe aspects are expected to use the
        /// transparent one.
        /// </summary>
        Material Transparent { get; }
        Material Solid { get; }
        AutoDisabler AutoDisabler { get; }

        /// <summary>
        /// The last deletable state reported by the model.
        /// </summary>
        bool IsBrickCurrentlyDeletable { get; }

        /// <summary>
        /// Change the appeance of the brick 
        /// </summary>
        void ChangeAspect(BrickAspects newAppearance);
        /// <summary>
        /// Set the solid and the transpareds material of the brick by parameter
        /// </summary>
        /// <param name="solid">The material you want to set as solid.</param>
        /// <param name="transparents">The material you want to set as transparent</param>
        void SetMaterials(Material solid, Material transparents);
        /// <summary>
        /// Binds this view to its model; call it before the other methods so the model's events are
        /// heard.
        /// </summary>
        void SetModelRelations(IBrickModel model);
        /// <summary>
        /// Show and ShowBrickGhost differ only in the aspect used.
        /// </summary>
        void ShowBrick();
        void ShowBrickGhost();
        BrickAspects GetCurrentAppearance();

    }
}
