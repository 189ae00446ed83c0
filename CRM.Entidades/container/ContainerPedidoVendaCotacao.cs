using System;

namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaCotacao
    {
        public string PREFIXADO { get; set; }
        public decimal? PREFIXADODOLLAR { get; set; }
        public long IDCOTACAOCULTURA { get; set; }
        public DateTime? DATACOTACAO { get; set; }
        public decimal? VALOR { get; set; }
        public long IDCOTACAOPTAX { get; set; }
    }
}
