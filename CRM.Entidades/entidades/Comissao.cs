using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COMISSAO")]
    public class Comissao : SyncEntity
    {
        [Key] [Column("IDCOMISSAO")]
        public long IDComissao { get; set; }
    }
}
