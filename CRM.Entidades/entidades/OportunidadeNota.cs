using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADENOTA")]
    public class OportunidadeNota : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADENOTA")]
        public long IDOportunidadeNota { get; set; }
    }
}
