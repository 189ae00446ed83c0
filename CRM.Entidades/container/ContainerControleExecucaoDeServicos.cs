using CRM.Entidades.enums;
using System;

namespace CRM.Entidades.container
{
    public class ContainerControleExecucaoDeServicos
    {
        public long IDSSSolicitacao { get; set; }
        public SSSolicitacao_Situacao SituacaoSolicitacao { get; set; }
        public string CodigoSolicitacao { get; set; }
        public string? OrigemDocumento { get; set; }
        public string DescricaoParceiro { get; set; }
        public string DescricaoTipoDeSolicitacao { get; set; }
        public string? DescricaoMaquinario { get; set; }
        public DateTime DataHoraInicio { get; set; }
        public DateTime DataHoraFim { get; set; }
    }
}
