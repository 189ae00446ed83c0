using System;

namespace CRM.Entidades.container.SolicitacaoReembolsoDespesa
{
    public class ContainerListagemSolicitacaoReembolso
    {
        public long? IDSolicitacaoReembolso { get; set; }
        public int Situacao { get; set; }
        public string UsuarioSolicitacaoNome { get; set; }
        public string SituacaoDescricao { get; set; }
        public string ParceiroNome { get; set; }
        public string CulturaDescricao { get; set; }
        public string AtividadeDescricao { get; set; }
        public DateTime DataAtividade { get; set; }
    }
}
