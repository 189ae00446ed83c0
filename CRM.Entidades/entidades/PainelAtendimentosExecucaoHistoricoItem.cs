using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PAINELATENDIMENTOSEXECUCAOHISTORICOITEM")]
    public class PainelAtendimentosExecucaoHistoricoItem : SyncEntity
    {
        [Key] [Column("IDPAINELATENDIMENTOSEXECUCAOHISTORICOITEM")]
        public long IDPainelAtendimentosExecucaoHistoricoItem { get; set; }
    }
}
