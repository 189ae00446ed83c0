using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MAPAAPLICACAOINCIDENCIA")]
    public class MapaAplicacaoIncidencia : SyncEntity
    {
        [Key] [Column("IDMAPAAPLICACAOINCIDENCIA")]
        public long IDMapaAplicacaoIncidencia { get; set; }
        [Column("IDMAPAAPLICACAO")]
        public long? IDMapaAplicacao { get; set; }
        /// <summary>The incidence map the application treats.</summary>
        [Column("IDMAPAINCIDENCIA")]
        public long? IDMapaIncidencia { get; set; }
    }
}
