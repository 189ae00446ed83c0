using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("KPINOTASEMITIDAS")]
    public class KPINotasEmitidas : SyncEntity
    {
        [Key] [Column("IDKPINOTASEMITIDAS")]
        public long IDKPINotasEmitidas { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
