using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGIMETRIBUTARIO")]
    public class Regimetributario : SyncEntity
    {
        [Key] [Column("IDREGIMETRIBUTARIO")]
        public long IDRegimetributario { get; set; }
    }
}
