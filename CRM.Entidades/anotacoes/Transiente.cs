using System;

namespace CRM.Entidades.anotacoes
{
    /// <summary>
    /// A property kept only in memory: the DAOs neither select nor write it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class Transiente : Attribute
    {
    }
}
