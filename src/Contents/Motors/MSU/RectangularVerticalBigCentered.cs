/*
 * Returns the first image-capable rectangular prefab for a centered vertical list of up to four
 * buttons, while larger counts log an error and get null.
 */
using UnityEngine;

namespace Contents.Motors.MSU
{
   public class RectangularVerticalBigCentered: MSUButtonType
   {
      private const int MAX_OBJECTS = 4;
      public RectangularVerticalBigCentered(MSUButtonTemplates buttonTemplates, MSUButtonHandler.LayoutParent parent) : base(buttonTemplates, parent)
      {
      }

      public override GameObject GetTemplateToUse(int totalObjects)
      {
         if (totalObjects > MAX_OBJECTS)
         {
            Debug.LogError("Exceeding intended buttons with Rectangular Vertical Layout");
            return null;
         }

         return Templates.AnswerButtonTemplate03SImg01;
      }
   }
}
