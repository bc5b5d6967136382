/*
 * Keeps callbacks for the end of the object's initial and final move, both set by Init, and
 * forwards each public trigger to its own callback.
 */
using System;
using UnityEngine;

namespace Contents.AppletControllers.Fair.F3
{
   public class EventControllerObject : MonoBehaviour
   {
      private Action _objectInitialMoveAnimationEndAction;
      private Action _objectFinalMoveAnimationEndAction;

      public void Init(Action objectInitialMoveAnimationEnd, Action objectFinalMoveAnimationEnd)
      {
         _objectInitialMoveAnimationEndAction = objectInitialMoveAnimationEnd;
         _objectFinalMoveAnimationEndAction = objectFinalMoveAnimationEnd;
      }

      public void ObjectInitialMoveAnimationEnd()
      {
         // Throws NullReferenceException if called before Init or after Init received null.
         _objectInitialMoveAnimationEndAction.Invoke();
      }

      public void ObjectFinalMoveAnimationEnd()
      {
         _objectFinalMoveAnimationEndAction.Invoke();
      }
   }
}
