using System;

namespace CRM.Entidades.anotacoes
{
    /// <summary>
    /// A column written on insert and never changed by an update.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NaoEditavel : Attribute
    {
    }
}
