using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Entidades.container.POMarketing
{
    public class ContainerPOMarketingPlanejamentoFiltros
    {
        public string Mes { get; set; }
        public List<POMarketingPlanejamentoDeAtividade> PlanejamentoDeAtividades { get; set; }
    }
}
