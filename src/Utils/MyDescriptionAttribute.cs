using System;

namespace Utils
{
    /// <summary>
    /// The display text of an enum value, read back by UtilFunctions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MyDescriptionAttribute : Attribute
    {
        public string Description { get; }

        public MyDescriptionAttribute(string description)
        {
            Description = description;
        }
    }
}
