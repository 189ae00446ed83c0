using CRM.Entidades.enums;
using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaFluxoDeAtividadeAcompanhamentoHistorico
    {
        public FluxoDeAtividadeEtapaAtividadeAtividade Atividade { get; set; }
        public long? IDAtividade { get; set; }
        public string Titulo { get; set; }
        public string SubTitulo { get; set; }
        public DateTime DataHora { get; set; }
        public string Usuario { get; set; }
        public FluxoDeAtividadeAcompanhamentoHistoricoOperacao Operacao { get; set; }
        public bool ExibeBotoes { get; set; }
    }
}
