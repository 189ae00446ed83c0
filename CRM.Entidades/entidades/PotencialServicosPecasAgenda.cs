using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POTENCIALSERVICOSPECASAGENDA")]
    public class PotencialServicosPecasAgenda : SyncEntity
    {
        [Key] [Column("IDPOTENCIALSERVICOSPECASAGENDA")]
        public long IDPotencialServicosPecasAgenda { get; set; }
        [Column("IDPOTENCIALSERVICOSPECAS")]
        public long? Idpotencialservicospecas { get; set; }
    }
}
