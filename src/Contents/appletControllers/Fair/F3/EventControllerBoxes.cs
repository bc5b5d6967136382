/*
 * Stores two callbacks handed in by Init and runs each one when its matching public method is
 * called, so Init must come before either trigger.
 */
using System;
using UnityEngine;

namespace Contents.AppletControllers.Fair.F3
{
   public class EventControllerBoxes : MonoBehaviour
   {
      private Action _enterBoxesAnimationEndAction;
      private Action _exitBoxesAnimationStartAction;

      public void Init(Action enterBoxesAnimationEnd, Action exitBoxesAnimationStart)
      {
         _enterBoxesAnimationEndAction = enterBoxesAnimationEnd;
         _exitBoxesAnimationStartAction = exitBoxesAnimationStart;
      }

      public void EnterBoxesAnimationEnd()
      {
         // Invoke on an unset field throws NullReferenceException.
         _enterBoxesAnimationEndAction.Invoke();
      }

      public void ExitBoxesAnimationStart()
      {
         _exitBoxesAnimationStartAction.Invoke();
      }
   }
}
