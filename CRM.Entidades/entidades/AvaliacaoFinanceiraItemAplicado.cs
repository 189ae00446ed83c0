using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOFINANCEIRAITEMAPLICADO")]
    public class AvaliacaoFinanceiraItemAplicado : SyncEntity
    {
        [Key] [Column("IDAVALIACAOFINANCEIRAITEMAPLICADO")]
        public long IDAvaliacaoFinanceiraItemAplicado { get; set; }
        [Column("IDAVALIACAOFINANCEIRAAPLICADA")]
        public long? IDAvaliacaoFinanceiraAplicada { get; set; }
    }
}
