using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TIPOFERIADO")]
    public class TipoFeriado : SyncEntity
    {
        [Key] [Column("IDTIPOFERIADO")]
        public long IDTipoFeriado { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
