using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PAINELATENDIMENTOSEXECUCAOHISTORICO")]
    public class PainelAtendimentosExecucaoHistorico : SyncEntity
    {
        [Key] [Column("IDPAINELATENDIMENTOSEXECUCAOHISTORICO")]
        public long IDPainelAtendimentosExecucaoHistorico { get; set; }
        [Column("IDCONFIGURADORPAINELATENDIMENTOS_ATENDIMENTOSAUTOMATIZADOS")]
        public long? IDConfiguradorPainelAtendimentos_AtendimentosAutomatizados { get; set; }
    }
}
