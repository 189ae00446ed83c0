using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAFAIXACLASSEDEPRODUTO")]
    public class RegraEtapaFaixaClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAFAIXACLASSEDEPRODUTO")]
        public long IDRegraEtapaFaixaClasseDeProduto { get; set; }
        [Column("IDREGRAETAPA")]
        public long? IDRegraEtapa { get; set; }
        [Column("IDREGRAETAPAFAIXACONDICAO")]
        public long? IDRegraEtapaFaixaCondicao { get; set; }
        [Column("IDREGRAETAPAFAIXATIPOCONDICAO")]
        public long? IDRegraEtapaFaixaTipoCondicao { get; set; }
    }
}
