using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PLANEJADORDEATIVIDADESFILTRO")]
    public class PlanejadorDeAtividadesFiltro : SyncEntity
    {
        [Key] [Column("IDPLANEJADORDEATIVIDADESFILTRO")]
        public long IDPlanejadorDeAtividadesFiltro { get; set; }
        [Column("IDPLANEJADORDEATIVIDADES")]
        public long? IDPlanejadorDeAtividades { get; set; }
    }
}
