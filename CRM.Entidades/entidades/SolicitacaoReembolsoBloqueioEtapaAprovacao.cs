using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSOBLOQUEIOETAPAAPROVACAO")]
    public class SolicitacaoReembolsoBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSOBLOQUEIOETAPAAPROVACAO")]
        public long IDSolicitacaoReembolsoBloqueioEtapaAprovacao { get; set; }
        [Column("IDSOLICITACAOREEMBOLSOBLOQUEIOETAPA")]
        public long? IDSolicitacaoReembolsoBloqueioEtapa { get; set; }
    }
}
