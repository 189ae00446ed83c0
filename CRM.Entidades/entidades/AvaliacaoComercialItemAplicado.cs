using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOCOMERCIALITEMAPLICADO")]
    public class AvaliacaoComercialItemAplicado : SyncEntity
    {
        [Key] [Column("IDAVALIACAOCOMERCIALITEMAPLICADO")]
        public long IDAvaliacaoComercialItemAplicado { get; set; }
        [Column("IDAVALIACAOCOMERCIALAPLICADA")]
        public long? IDAvaliacaoComercialAplicada { get; set; }
    }
}
