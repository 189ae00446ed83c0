using System;

namespace CRM.Entidades.container.ComissoesPrevistasFaturadas
{
    public class ContainerFiltroComissoesPrevistasFaturadas
    {
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
    }
}
