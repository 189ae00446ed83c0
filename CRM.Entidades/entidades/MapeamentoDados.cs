using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MAPEAMENTODADOS")]
    public class MapeamentoDados : SyncEntity
    {
        [Key] [Column("IDMAPEAMENTODADOS")]
        public long IDMapeamentoDados { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [NotMapped]
        public long Codigo { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
