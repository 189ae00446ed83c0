using CRM.Entidades.enums;

namespace CRM.Entidades.entidades
{
    public class FluxoDeAtividadeAcompanhamentoAtividade
    {
        public FluxoDeAtividadeEtapaAtividadeAtividade Atividade { get; set; }
        public string Chave { get; set; }
        public long IDChave { get; set; }
        public long IDFluxoDeAtividadeAcompanhamento { get; set; }
        public long IDFluxoDeAtividadeEtapa { get; set; }
        public long IDSafra { get; set; }
        public long? IDTalhaoFisico { get; set; }
        public long IDVariedade { get; set; }
        public long IDVinculoImobiliario { get; set; }
        public FluxoDeAtividadeEtapaAtividadeModulo Modulo { get; set; }
        public string Tabela { get; set; }
    }
}
