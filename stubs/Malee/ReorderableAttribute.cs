// Stand-in for Malee.ReorderableAttribute (Malee reorderable list editor library): an empty
// attribute with the settings the inspector would read.
using System;

namespace Malee
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ReorderableAttribute : Attribute
    {
        public bool singleLine;
        public bool paginate;
        public int pageSize;
        public string elementNameProperty;
        public string elementNameOverride;
        public string surrogateProperty;
        public Type surrogateType;

        public ReorderableAttribute() : this(null) { }
        public ReorderableAttribute(string headerText = null, string elementNameProperty = null, string elementIconPath = null)
        {
            this.elementNameProperty = elementNameProperty;
        }
    }
}
