// Stand-in for the MyBox inspector attributes (MyBox editor library): empty attributes, the
// inspector they decorate does not exist here.
using System;

namespace MyBox
{
    public enum ButtonMethodDrawOrder { BeforeInspector, AfterInspector }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class ConditionalFieldAttribute : Attribute
    {
        /// <summary>
        /// The arguments are dropped, so nothing reads them, whereas in MyBox they decide whether
        /// the inspector shows the field.
        /// </summary>
        public ConditionalFieldAttribute(string fieldToCheck, bool inverse = false, params object[] compareValues) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class ReadOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonMethodAttribute : Attribute
    {
        public ButtonMethodAttribute(ButtonMethodDrawOrder drawOrder = ButtonMethodDrawOrder.AfterInspector) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SeparatorAttribute : Attribute
    {
        public SeparatorAttribute() { }
        public SeparatorAttribute(string title, bool withOffset = false) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class PositiveValueOnlyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class DisplayInspectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpriteLayerAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class MinMaxRangeAttribute : Attribute
    {
        public MinMaxRangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SearchableEnumAttribute : Attribute { }
}
