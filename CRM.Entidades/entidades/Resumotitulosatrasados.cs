using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("RESUMOTITULOSATRASADOS")]
    public class Resumotitulosatrasados : SyncEntity
    {
        [Key] [Column("IDRESUMOTITULOSATRASADOS")]
        public long IDResumotitulosatrasados { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
    }
}
