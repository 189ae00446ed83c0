using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAFAIXACONDICAO")]
    public class RegraEtapaFaixaCondicao : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAFAIXACONDICAO")]
        public long IDRegraEtapaFaixaCondicao { get; set; }
        [Column("FC")]
        public string Fc { get; set; }
        [Column("IDREGRAETAPA")]
        public long? IDRegraEtapa { get; set; }
    }
}
