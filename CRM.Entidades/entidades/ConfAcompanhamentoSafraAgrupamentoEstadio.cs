using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFACOMPANHAMENTOSAFRAAGRUPAMENTOESTADIO")]
    public class ConfAcompanhamentoSafraAgrupamentoEstadio : SyncEntity
    {
        [Key] [Column("IDCONFACOMPANHAMENTOSAFRAAGRUPAMENTOESTADIO")]
        public long IDConfAcompanhamentoSafraAgrupamentoEstadio { get; set; }
        [Column("IDCONFACOMPANHAMENTOSAFRAAGRUPAMENTO")]
        public long? IDConfAcompanhamentoSafraAgrupamento { get; set; }
    }
}
