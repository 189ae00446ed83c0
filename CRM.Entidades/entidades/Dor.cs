using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("DOR")]
    public class Dor : SyncEntity
    {
        [Key] [Column("IDDOR")]
        public long IdDor { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
