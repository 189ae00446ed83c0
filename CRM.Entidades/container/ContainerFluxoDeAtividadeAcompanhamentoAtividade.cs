using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerFluxoDeAtividadeAcompanhamentoAtividade
    {
        public List<FluxoDeAtividadeEtapaAtividade> listFluxoDeAtividadeEtapaAtividade { get; set; }
        public long? IDParceiro { get; set; }
        public List<ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem> listaContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem { get; set; }
        public string Propriedade { get; set; }
        public string Safra { get; set; }
        public string Parceiro { get; set; }
        public string Talhao { get; set; }
        public decimal? AreaPropriedade { get; set; }
        public decimal? AreaTalhao { get; set; }
        public long IDFluxoDeAtividadeAcompanhamento { get; set; }
        public List<ContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem> listaContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem { get; set; }
    }
}
