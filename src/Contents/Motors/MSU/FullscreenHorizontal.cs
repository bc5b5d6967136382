/*
 * Picks the answer-button prefab for a full-screen horizontal row by how many buttons the row will
 * hold, drawing from the shared template set that the base class keeps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MSU
{
   public class FullscreenHorizontal: MSUButtonType
   {
      private const int MAX_BUTTONS  = 4;
      private const int FIRST_BUTTON_RANGE = 3;
      private Dictionary<int, GameObject> _templates;

      public FullscreenHorizontal(MSUButtonTemplates buttonTemplates, MSUButtonHandler.LayoutParent parent) : base(buttonTemplates, parent)
      {
         // Keyed by button count: one or two buttons share the giant prefab, three use the big one
         // and four the standard one, so only counts 1 to 4 have a template.
         _templates = new Dictionary<int, GameObject>
         {
            {1, Templates.AnswerButtonTemplate01BGiant},
            {2, Templates.AnswerButtonTemplate01BGiant},
            {3, Templates.AnswerButtonTemplate01BBig},
            {4, Templates.AnswerButtonTemplate01B}
         };
      }

      public override GameObject GetTemplateToUse(int totalObjects)
      {
         if (totalObjects > MAX_BUTTONS)
         {
            Debug.LogError("Exceeded total buttons with Fullscreen squared");
         }

         return _templates[totalObjects];
      }
   }
}
