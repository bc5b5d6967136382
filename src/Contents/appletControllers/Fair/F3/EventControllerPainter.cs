/*
 * Stores one callback through Init and runs it when PainterInitialAnimationEndAction is called; a
 * later Init replaces it.
 */
using System;
using UnityEngine;

namespace Contents.AppletControllers.Fair.F3
{
   public class EventControllerPainter : MonoBehaviour
   {
      private Action _painterInitialAnimationEndAction;

      public void Init(Action painterInitialAnimationEndAction)
      {
         _painterInitialAnimationEndAction = painterInitialAnimationEndAction;
      }

      public void PainterInitialAnimationEndAction()
      {
         // Requires Init first.
         _painterInitialAnimationEndAction.Invoke();
      }
   }
}
