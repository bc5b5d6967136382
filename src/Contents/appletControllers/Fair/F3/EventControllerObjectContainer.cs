/*
 * Forwards two public triggers, the object reaching the scene and the initial move starting, to
 * callbacks stored by Init; nothing else is held or computed.
 */
using System;
using UnityEngine;

namespace Contents.AppletControllers.Fair.F3
{
   public class EventControllerObjectContainer : MonoBehaviour
   {
      private Action _objectAtSceneAction;
      private Action _objectInitialMoveAnimationStartAction;

      public void Init(Action objectAtScene, Action objectInitialMoveAnimationStart)
      {
         _objectAtSceneAction = objectAtScene;
         _objectInitialMoveAnimationStartAction = objectInitialMoveAnimationStart;
      }

      public void ObjectAtScene()
      {
         // Runs whatever callback Init stored, with no guard.
         _objectAtSceneAction.Invoke();
      }

      public void ObjectInitialMoveAnimationStart()
      {
         _objectInitialMoveAnimationStartAction.Invoke();
      }
   }
}
