using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MAPAAPLICACAO")]
    public class MapaAplicacao : SyncEntity
    {
        [Key] [Column("IDMAPAAPLICACAO")]
        public long IDMapaAplicacao { get; set; }
        [Column("IDMAPASOLICITACAO")]
        public long? IDMapaSolicitacao { get; set; }
        /// <summary>Flow rate the application map is made for.</summary>
        [Column("VAZAO")]
        public int? Vazao { get; set; }
    }
}
