using CRM.Entidades.enums;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Entidades.container.POMarketing
{
    public class ContainerPOMarketingPlanejamentoFiltros
    {
        public long? IDPOMarketing { get; set; }
        public ContainerPOMarketingListagem POMarketing { get; set; }
        public Meses? Mes { get; set; }
        public long? IDParceiro { get; set; }
        public Parceiro Parceiro { get; set; }
        public long? IDCultura { get; set; }
        public Cultura Cultura { get; set; }
        public long? IDDor { get; set; }
        public Dor Dor { get; set; }
        public long? IDAtividade { get; set; }
        public Servico Atividade { get; set; }
        public List<POMarketingPlanejamentoDeAtividade> PlanejamentoDeAtividades { get; set; }
    }
}
