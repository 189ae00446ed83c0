using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PROPRIEDADEREBANHOPOTENCIAL")]
    public class PropriedadeRebanhoPotencial : SyncEntity
    {
        [Key] [Column("IDPROPRIEDADEREBANHOPOTENCIAL")]
        public long IDPropriedadeRebanhoPotencial { get; set; }
        [Column("IDPROPRIEDADE")]
        public long IDPropriedade { get; set; }
        [Column("IDREBANHOPOTENCIAL")]
        public long IDRebanhoPotencial { get; set; }
    }
}
