using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAFAIXATIPOCONDICAO")]
    public class RegraEtapaFaixaTipoCondicao : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAFAIXATIPOCONDICAO")]
        public long IDRegraEtapaFaixaTipoCondicao { get; set; }
        [Column("IDREGRAETAPAFAIXATIPOPARCEIRO")]
        public long? IDRegraEtapaFaixaTipoParceiro { get; set; }
    }
}
