using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOCOTAMOVIMENTO")]
    public class PVPedidoCotaMovimento : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOCOTAMOVIMENTO")]
        public long IDPVPedidoCotaMovimento { get; set; }
        [Column("DATAHORAPROCESSADO")]
        public DateTime? Datahoraprocessado { get; set; }
        [Column("EXCLUIDO")]
        public string Excluido { get; set; }
        [Column("IDPVPEDIDOITEM")]
        public long? IDPVPedidoItem { get; set; }
        [Column("IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM")]
        public long? IDPedidoVendaCotaAreaNegocioUsuarioItem { get; set; }
        [Column("PC")]
        public string Pc { get; set; }
        [Column("PROCESSADO")]
        public string Processado { get; set; }
        [Column("QUANTIDADEUTILIZADA")]
        public decimal? Quantidadeutilizada { get; set; }
    }
}
