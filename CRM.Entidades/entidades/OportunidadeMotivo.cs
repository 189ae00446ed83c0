using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEMOTIVO")]
    public class OportunidadeMotivo : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADEMOTIVO")]
        public long IDOportunidadeMotivo { get; set; }
    }
}
