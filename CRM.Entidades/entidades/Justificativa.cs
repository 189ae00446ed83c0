using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("JUSTIFICATIVA")]
    public class Justificativa : SyncEntity
    {
        [Key] [Column("IDJUSTIFICATIVA")]
        public long IDJustificativa { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDTIPODEJUSTIFICATIVA")]
        public long? IDTipoDeJustificativa { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
    }
}
