using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FINALIDADE")]
    public class Finalidade : SyncEntity
    {
        [Key] [Column("IDFINALIDADE")]
        public long IDFinalidade { get; set; }
        [NotMapped]
        public long Codigo { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
