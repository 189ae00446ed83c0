using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSOBLOQUEIOETAPA")]
    public class SolicitacaoReembolsoBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSOBLOQUEIOETAPA")]
        public long IDSolicitacaoReembolsoBloqueioEtapa { get; set; }
        [Column("IDSOLICITACAOREEMBOLSOBLOQUEIO")]
        public long? IDSolicitacaoReembolsoBloqueio { get; set; }
    }
}
