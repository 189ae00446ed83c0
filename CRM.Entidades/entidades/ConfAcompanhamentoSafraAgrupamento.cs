using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFACOMPANHAMENTOSAFRAAGRUPAMENTO")]
    public class ConfAcompanhamentoSafraAgrupamento : SyncEntity
    {
        [Key] [Column("IDCONFACOMPANHAMENTOSAFRAAGRUPAMENTO")]
        public long IDConfAcompanhamentoSafraAgrupamento { get; set; }
        [Column("IDCONFACOMPANHAMENTOSAFRA")]
        public long? IDConfAcompanhamentoSafra { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
    }
}
