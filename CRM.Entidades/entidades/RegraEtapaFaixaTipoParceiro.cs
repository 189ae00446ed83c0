using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAFAIXATIPOPARCEIRO")]
    public class RegraEtapaFaixaTipoParceiro : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAFAIXATIPOPARCEIRO")]
        public long IDRegraEtapaFaixaTipoParceiro { get; set; }
        [Column("IDREGRAETAPA")]
        public long? IDRegraEtapa { get; set; }
    }
}
