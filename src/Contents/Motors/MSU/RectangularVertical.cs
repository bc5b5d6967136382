/*
 * Uses one large vertical panel prefab for columns of up to three buttons.
 */
using UnityEngine;

namespace Contents.Motors.MSU
{
   public class RectangularVertical: MSUButtonType
   {
      private const int MAX_OBJECTS = 3;
      public RectangularVertical(MSUButtonTemplates buttonTemplates, MSUButtonHandler.LayoutParent parent) : base(buttonTemplates,parent)
      {
      }

      public override GameObject GetTemplateToUse(int totalObjects)
      {
         if (totalObjects <= MAX_OBJECTS)
         {
            return Templates.AnswerLargePanelVrtTemplate;
         }

         // Four or more buttons log an error and return null instead of a prefab.
         Debug.LogError("Exceeding intended buttons with RectangularVertical");
         return null;
      }
   }
}
