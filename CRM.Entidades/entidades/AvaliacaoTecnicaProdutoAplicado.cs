using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOTECNICAPRODUTOAPLICADO")]
    public class AvaliacaoTecnicaProdutoAplicado : SyncEntity
    {
        [Key] [Column("IDAVALIACAOTECNICAPRODUTOAPLICADO")]
        public long IDAvaliacaoTecnicaProdutoAplicado { get; set; }
        [Column("CAI")]
        public string Cai { get; set; }
        [Column("IDAVALIACAOTECNICAAPLICADA")]
        public long? IDAvaliacaoTecnicaAplicada { get; set; }
    }
}
