/*
 * Picks a square prefab for a grid, using a smaller prefab as the button count grows, and refuses
 * counts above eight.
 */
using UnityEngine;

namespace Contents.Motors.MSU
{
   public class Squared: MSUButtonType
   {
      private const int MAX_OBJECTS = 8;
      private const int FIRST_OBJECT_RANGE = 4;
      private const int SECOND_OBJECT_RANGE = 6;

      public Squared(MSUButtonTemplates buttonTemplates, MSUButtonHandler.LayoutParent parent) : base(buttonTemplates, parent)
      {
      }

      public override GameObject GetTemplateToUse(int totalObjects)
      {
         if (totalObjects > MAX_OBJECTS)
         {
            Debug.LogError("Exceeding intended buttons with Squared");
            return null;
         }

         // Up to 4 takes the big prefab, 5 or 6 the small one, and 7 or 8 the mini one; for
         // example 6 passes neither check and reaches the last return.
         if (totalObjects <= FIRST_OBJECT_RANGE)
         {
            return Templates.AnswerButtonTemplate01B;
         }

         if (totalObjects > SECOND_OBJECT_RANGE)
         {
            return Templates.AnswerButtonTemplate01Mini;
         }

         return Templates.AnswerButtonTemplate01S;
      }
   }
}
