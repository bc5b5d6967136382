/*
 * Holds a brick's aspect, colour, position and deletability, and reports both changes and answers
 * to queries through events instead of return values. The view reads model state by raising a
 * request and receiving the reply event within the same call.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder
{
    public class CubeModel : IBrickModel
    {
        public event UnityAction<BrickAspects> OnAspectChange;
        public event UnityAction<Material, Material> OnBuiltIsSet;
        public event UnityAction<BrickAspects> OnAspectDemanded;
        public event UnityAction OnBreakBrick;
        public event UnityAction<bool> OnBrickMustBreak;

        public bool IsDeletable { get; set; } = true;

        public BrickAspects CurrentAspect { get; set; }
        public BrickColoursOptions CurrentColor { get; set; }
        public Vector3 Position { get; set; }

        /// <summary>
        /// The materials go out before the aspect changes, so a listening view already has them
        /// when it applies the new aspect.
        /// </summary>
        public void SetBuilt(Material solid, Material trasparent, BrickColoursOptions color, BrickAspects brickNewAspect)
        {
            CurrentColor = color;
            OnBuiltIsSet?.Invoke(solid, trasparent);
            SetAspect(brickNewAspect);
        }

        public void SetAspect(BrickAspects appearance)
        {
            CurrentAspect = appearance;
            OnAspectChange?.Invoke(appearance);
        }

        /// <summary>
        /// The reply goes synchronously to OnAspectDemanded subscribers and is not returned.
        /// </summary>
        public void SendAspect()
        {
            OnAspectDemanded?.Invoke(CurrentAspect);
        }

        public void SendIfBrickIsDeletable()
        {
            OnBrickMustBreak?.Invoke(IsDeletable);
        }

        /// <summary>
        /// Hidden bricks never break, and the condition reduces to IsDeletable or force. The aspect
        /// is set directly without OnAspectChange, so only OnBreakBrick listeners react.
        /// </summary>
        public void BreakBrick(bool force)
        {
            if(CurrentAspect != BrickAspects.Hidden)
            {
                if (IsDeletable || !IsDeletable && force)
                {
                    CurrentAspect = BrickAspects.Breaking;
                    OnBreakBrick?.Invoke();
                }
            }
        }


    }
}
