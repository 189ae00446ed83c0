using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;

namespace CRM.Entidades.container.POMarketing
{
    public class POMarketingListaModalPlanejamento
    {
        public long IDParceiro { get; set; }
        public long? IDAtendimento { get; set; }
        public long IDPOMarketingPlanejamentoDeAtividade { get; set; }
        public long ID { get; set; }
        public DateTime DataRealizada { get; set; }
        public long IDAtividade { get; set; }
        public Servico Atividade { get; set; }
        public Meses? Mes { get; set; }
        public string AtividadeDescricao { get; set; }
        public string ParceiroDescricao { get; set; }
        public string CulturaDescricao { get; set; }
        public string DorDescricao { get; set; }
        public string DataRealizadaFormatada { get; set; }
        public string SituacaoDescricao { get; set; }
        public POMarketingPlanejamentoSituacao Situacao { get; set; }
    }
}
