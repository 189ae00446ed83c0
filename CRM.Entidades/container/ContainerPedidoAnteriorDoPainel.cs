using CRM.Entidades.enums;

namespace CRM.Entidades.container
{
    public class ContainerPedidoAnteriorDoPainel
    {
        public long? IDFILIAL { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long IDLOCALFATURAMENTO { get; set; }
        public long? IDLOCALENTREGA { get; set; }
        public long IDPVTIPODENEGOCIACAO { get; set; }
        public PVFreteTipo? PVFRETETIPO { get; set; }
        public long? IDPVCONDICAOPAGAMENTO { get; set; }
        public long? IDPRODUTO { get; set; }
        public long? IDPVTABELAPRECO { get; set; }
        public long IDPVTIPODOCUMENTOCOBRANCA { get; set; }
        public long IDLOCALCOBRANCA { get; set; }
        public decimal? QUANTIDADE { get; set; }
        public long IDPVPEDIDO { get; set; }
    }
}
