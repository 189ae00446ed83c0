using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MAPAINCIDENCIAPONTO")]
    public class MapaIncidenciaPonto : SyncEntity
    {
        [Key] [Column("IDMAPAINCIDENCIAPONTO")]
        public long IDMapaIncidenciaPonto { get; set; }
        [Column("IDMAPAINCIDENCIA")]
        public long? IDMapaIncidencia { get; set; }
    }
}
