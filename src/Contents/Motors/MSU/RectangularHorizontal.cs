/*
 * Uses one wide rectangular prefab for a horizontal row of up to four buttons.
 */
using UnityEngine;

namespace Contents.Motors.MSU
{
   public class RectangularHorizontal: MSUButtonType
   {
      private const int MAX_OBJECTS = 4;
      public RectangularHorizontal(MSUButtonTemplates buttonTemplates, MSUButtonHandler.LayoutParent parent) : base(buttonTemplates, parent)
      {
      }

      public override GameObject GetTemplateToUse(int totalObjects)
      {
         if (totalObjects <= MAX_OBJECTS)
         {
            return Templates.AnswerButtonTemplate02S;
         }

         // Above four, the error is logged and null is returned, so the caller gets no prefab.
         Debug.LogError("Exceeding intended buttons with RectangularHorizontal");
         return null;
      }
   }
}
