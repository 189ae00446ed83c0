using System;

namespace CRM.Entidades.container
{
    public class ContainerCargasConfirmadasCargas
    {
        public long? IDFILIAL { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long IDLOCALFATURAMENTO { get; set; }
        public DateTime? DATAPEDIDOO { get; set; }
        public string NUMEROPEDIDOORIGEM { get; set; }
        public long? IDPRODUTO { get; set; }
        public long IDPVPEDIDO { get; set; }
        public decimal? PRECOUNIT { get; set; }
        public decimal? PRECOTOTAL { get; set; }
        public long? IDPVCONDICAOPAGAMENTO { get; set; }
        public long? IDPVTABELAPRECO { get; set; }
        public string RESPONSAVEL { get; set; }
        public DateTime? DATAAGENDADAA { get; set; }
        public string FREQUENCIACOMPRA { get; set; }
        public string PRODUTO { get; set; }
        public int? SITUACAO { get; set; }
        public DateTime? DATAFINALATENDIMENTO { get; set; }
        public string NUMEROPEDIDO { get; set; }
        public string CONDICAODEPAGAMENTO { get; set; }
        public decimal? TABELADEPRECO { get; set; }
        public decimal? QUANTIDADE_EMBALAGEM { get; set; }
    }
}
