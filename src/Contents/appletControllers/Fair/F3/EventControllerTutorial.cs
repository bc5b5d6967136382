/*
 * Relays ChangeTutorialState calls to the single callback given to Init, which must run first or
 * Invoke throws.
 */
using System;
using UnityEngine;

namespace Contents.AppletControllers.Fair.F3
{
   public class EventControllerTutorial : MonoBehaviour
   {
      private Action _changeTutorialStateAction;

      public void Init(Action changeTutorialState)
      {
         _changeTutorialStateAction = changeTutorialState;
      }

      public void ChangeTutorialState()
      {
         _changeTutorialStateAction.Invoke();
      }
   }
}
