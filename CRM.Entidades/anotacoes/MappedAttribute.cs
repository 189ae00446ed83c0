using System;

namespace CRM.Entidades.anotacoes
{
    /// <summary>
    /// Keeps a [NotMapped] property in the DAOs' column list (it is a column for the DAOs but
    /// not for the sync model).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class MappedAttribute : Attribute
    {
    }
}
