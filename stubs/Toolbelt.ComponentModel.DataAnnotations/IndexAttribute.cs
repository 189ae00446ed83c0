// Stand-in for Toolbelt's IndexAttribute (package not served here).
using System;

namespace Toolbelt.ComponentModel.DataAnnotations.Schema
{
    /// <summary>
    /// Marks a property as part of a database index. Properties sharing a Name form one composite
    /// index, in the order given by Order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class IndexAttribute : Attribute
    {
        public IndexAttribute() { }

        public IndexAttribute(string name, int order = 0)
        {
            Name = name;
            Order = order;
        }

        public string Name { get; set; }

        public int Order { get; set; }

        public bool IsUnique { get; set; }
    }
}
