using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OPORTUNIDADEFUNIL")]
    public class OportunidadeFunil : SyncEntity
    {
        [Key] [Column("IDOPORTUNIDADEFUNIL")]
        public long IDOportunidadeFunil { get; set; }
        [Column("LISTAETAPAS")]
        public string ListaEtapas { get; set; }
        [NotMapped]
        public string Nome { get; set; }
        [Column("IDOPORTUNIDADE_FUNIL")]
        public long idoportunidade_funil { get; set; }
    }
}
