using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CENTRODECUSTO")]
    public class Centrodecusto : SyncEntity
    {
        [Key] [Column("IDCENTRODECUSTO")]
        public long IDCentrodecusto { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
