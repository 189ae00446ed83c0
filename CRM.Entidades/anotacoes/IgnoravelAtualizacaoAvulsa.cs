using System;

namespace CRM.Entidades.anotacoes
{
    /// <summary>
    /// A column whose change alone does not cause an update; it is written only together with
    /// another changed column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoravelAtualizacaoAvulsa : Attribute
    {
    }
}
