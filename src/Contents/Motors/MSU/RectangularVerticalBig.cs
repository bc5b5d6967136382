/*
 * Chooses between two image-capable rectangular prefabs for a vertical list, switching by button
 * count.
 */
using UnityEngine;

namespace Contents.Motors.MSU
{
   public class RectangularVerticalBig: MSUButtonType
   {
      private const int MAX_OBJECTS = 5;
      private const int FIRST_RANGE = 3;
      public RectangularVerticalBig(MSUButtonTemplates buttonTemplates, MSUButtonHandler.LayoutParent parent) : base(buttonTemplates, parent)
      {
      }

      public override GameObject GetTemplateToUse(int totalObjects)
      {
         if (totalObjects > MAX_OBJECTS)
         {
            Debug.LogError("Exceeding intended buttons with Rectangular Vertical Layout");
            return null;
         }

         // Counts of four and five take the second prefab, three or fewer take the first, and more
         // than five yield null after the logged error.
         if (totalObjects > FIRST_RANGE)
         {
            return Templates.AnswerButtonTemplate03SImg02;
         }
         return Templates.AnswerButtonTemplate03SImg01;
      }
   }
}
