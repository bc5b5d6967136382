/*
 * Gives the one prefab used by the full-screen square grid, which is built for exactly four
 * buttons.
 */
using UnityEngine;

namespace Contents.Motors.MSU
{
   public class FullscreenSquared: MSUButtonType
   {
      private const int REQUIRED_BUTTONS = 4;

      public FullscreenSquared(MSUButtonTemplates buttonTemplates, MSUButtonHandler.LayoutParent parent) : base(buttonTemplates, parent)
      {
      }

      public override GameObject GetTemplateToUse(int totalObjects)
      {
         // Any other count is only logged, and the same prefab is still returned.
         if (totalObjects != REQUIRED_BUTTONS)
         {
            Debug.LogError("Fullscreen squared only works with " + REQUIRED_BUTTONS);
         }

         return Templates.AnswerButtonTemplate01B;
      }
   }
}
