using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PLANEJADORDEATIVIDADES")]
    public class PlanejadorDeAtividades : SyncEntity
    {
        [Key] [Column("IDPLANEJADORDEATIVIDADES")]
        public long IDPlanejadorDeAtividades { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
