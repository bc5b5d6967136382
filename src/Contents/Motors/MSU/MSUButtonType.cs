/*
 * Base for layout strategies: each subclass maps a button count to a prefab from the shared
 * templates and carries the layout parent it was built with.
 */
using UnityEngine;

namespace Contents.Motors.MSU
{
   public abstract class MSUButtonType
   {
      public abstract GameObject GetTemplateToUse(int totalObjects);
      
      protected MSUButtonType(MSUButtonTemplates templates, MSUButtonHandler.LayoutParent parent)
      {
         LayoutParent = parent;
         Templates = templates;
      }

      protected MSUButtonTemplates Templates { get; }
      
      public MSUButtonHandler.LayoutParent LayoutParent { get; }
   }
}
