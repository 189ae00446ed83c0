using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FILTROPOLIVALENTE")]
    public class FiltroPolivalente : SyncEntity
    {
        [Key] [Column("IDFILTROPOLIVALENTE")]
        public long IDFiltroPolivalente { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
