using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EMPRESACRMVALLERIX")]
    public class EmpresaCrmVallerix : SyncEntity
    {
        [Key] [Column("IDEMPRESACRMVALLERIX")]
        public long IDEmpresaCrmVallerix { get; set; }
    }
}
