using System;

namespace CRM.Entidades.EnumDescription
{
    /// <summary>
    /// The text shown for an enum member; members without it show their name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptionAttribute : Attribute
    {
        public string Description { get; }

        public EnumDescriptionAttribute(string description)
        {
            Description = description;
        }
    }
}
