using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFACOMPANHAMENTOSAFRA")]
    public class ConfAcompanhamentoSafra : SyncEntity
    {
        [Key] [Column("IDCONFACOMPANHAMENTOSAFRA")]
        public long IDConfAcompanhamentoSafra { get; set; }
        [Column("IDCULTURA")]
        public long? IDCultura { get; set; }
    }
}
