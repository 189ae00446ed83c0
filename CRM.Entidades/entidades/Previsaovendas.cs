using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PREVISAOVENDAS")]
    public class Previsaovendas : SyncEntity
    {
        [Key] [Column("IDPREVISAOVENDAS")]
        public long IDPrevisaovendas { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long? IDPVTabelaPreco { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
    }
}
