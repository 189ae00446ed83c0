using System;

namespace CRM.Entidades.container
{
    public class ContainerCargasConfirmadasResumo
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
        public string PRODUTOS { get; set; }
        public decimal? QUANTIDADEEMBALAGEM { get; set; }
        public decimal? QUANTIDADE { get; set; }
        public decimal? VALORTOTAL { get; set; }
        public long? IDLOCAL { get; set; }
    }
}
