using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TABELADECAMBIOFILIAL")]
    public class TabelaDeCambioFilial : SyncEntity
    {
        [Key] [Column("IDTABELADECAMBIOFILIAL")]
        public long IDTabelaDeCambioFilial { get; set; }
        [Column("IDTABELADECAMBIO")]
        public long? IDTabelaDeCambio { get; set; }
    }
}
