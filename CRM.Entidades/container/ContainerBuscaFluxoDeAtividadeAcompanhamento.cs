using CRM.Entidades.enums;
using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaFluxoDeAtividadeAcompanhamento
    {
        public long? IDSafra { get; set; }
        public string Fluxo { get; set; }
        public string IDfluxoDeAtividadeAcompanhamento { get; set; }
        public string Parceiro { get; set; }
        public string Safra { get; set; }
        public FluxoDeAtividadeAcompanhamentoSituacao Situacao { get; set; }
        public string SituacaoDescricao { get; set; }
        public string Propriedade { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime? DataTermino { get; set; }
        public decimal Area { get; set; }
        public string TalhaoFisico { get; set; }
        public decimal? AreaPlantio { get; set; }
        public long? IDFLUXODEATIVIDADE { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long? IDPROPRIEDADE { get; set; }
        public long? IDTALHAOFISICO { get; set; }
    }
}
