using System;

namespace CRM.Entidades.container
{
    public class ContainerListagemAprovacaoSolicitacaoDireitoEsquecimento
    {
        public long? IDSOLICITACAODIREITOESQUECIMENTO { get; set; }
        public string CODIGO { get; set; }
        public string CONSULTOR { get; set; }
        public string CPF { get; set; }
        public DateTime? DATAHORASOLICITACAO { get; set; }
        public string ETAPA { get; set; }
    }
}
