using CRM.Entidades.entidades;

namespace CRM.Entidades.container
{
    /// <summary>A property's place (Local) with the property's total area.</summary>
    public class ContainerLocalPropriedade
    {
        public decimal? Area { get; set; }
        public Local Local { get; set; }
    }
}
