using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOTECNICAITEMAPLICADO")]
    public class AvaliacaoTecnicaItemAplicado : SyncEntity
    {
        [Key] [Column("IDAVALIACAOTECNICAITEMAPLICADO")]
        public long IDAvaliacaoTecnicaItemAplicado { get; set; }
        [Column("IDAVALIACAOTECNICAAPLICADA")]
        public long? IDAvaliacaoTecnicaAplicada { get; set; }
    }
}
