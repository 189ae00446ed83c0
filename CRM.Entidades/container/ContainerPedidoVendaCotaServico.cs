using System;

namespace CRM.Entidades.container
{
    public class ContainerPedidoVendaCotaServico
    {
        public long? IDPEDIDOVENDA { get; set; }
        public long? IDITEMPEDIDOVENDA { get; set; }
        public long? IDPEDIDOVENDACOTA { get; set; }
        public long? IDPRODUTO { get; set; }
        public decimal? QUANTIDADE { get; set; }
        public DateTime? DATAFINALIZACAO { get; set; }
        public long IDPEDIDOVENDACOTAMOVIMENTO { get; set; }
        public long IDPEDIDOVENDACOTAPRODUTO { get; set; }
        public bool? FINALIZADO { get; set; }
        public bool? APROVADO { get; set; }
        public decimal? QUANTIDADEUTILIZADA { get; set; }
        public long? IDFILIAL { get; set; }
        public long? IDTABELADEPRECO { get; set; }
    }
}
