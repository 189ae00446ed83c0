using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>Reason given when a sales order's block is approved or refused (PedidoVendaBloqueioAprovacaoDAO).</summary>
    [Table("MOTIVOAPROVACAOREPROVACAOPEDIDO")]
    public class MotivoAprovacaoReprovacaoPedido : SyncEntity
    {
        [Key] [Column("IDMOTIVOAPROVACAOREPROVACAOPEDIDO")]
        public long IDMotivoAprovacaoReprovacaoPedido { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
