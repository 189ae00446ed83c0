using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MOTIVOCOMPRAOBJECAO")]
    public class MotivoCompraObjecao : SyncEntity
    {
        [Key] [Column("IDMOTIVOCOMPRAOBJECAO")]
        public long IDMotivoCompraObjecao { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [NotMapped]
        public decimal Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("MCO")]
        public string Mco { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
