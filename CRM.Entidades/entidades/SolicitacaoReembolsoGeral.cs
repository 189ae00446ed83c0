using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSOGERAL")]
    public class SolicitacaoReembolsoGeral : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSOGERAL")]
        public long IDSolicitacaoReembolsoGeral { get; set; }
        [Column("IDSOLICITACAOREEMBOLSO")]
        public long? IDSolicitacaoReembolso { get; set; }
    }
}
