using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PRAGMATABLEINFO")]
    public class PragmaTableInfo : SyncEntity
    {
        [Key] [Column("IDPRAGMATABLEINFO")]
        public long IDPragmaTableInfo { get; set; }
        [Column("NAME")]
        public string name { get; set; }
        [NotMapped]
        public int pk { get; set; }
    }
}
