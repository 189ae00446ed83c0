using CRM.Entidades.enums;
using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaOrdemCarregamento
    {
        public long IDOrdemCarregamento { get; set; }
        public string Codigo { get; set; }
        public OrdemCarregamentoStatus Status { get; set; }
        public string Parceiro { get; set; }
        public DateTime? DataMovimento { get; set; }
        public long? IDPARCEIRO { get; set; }
        public TipoOrdemCarregamento TIPOORDEMCARREGAMENTO { get; set; }
        public string DESCRICAOTRANSPORTADORA { get; set; }
        public long IDUSUARIOCADASTRO { get; set; }
        public string NOME { get; set; }
    }
}
