using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSOBLOQUEIO")]
    public class SolicitacaoReembolsoBloqueio : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSOBLOQUEIO")]
        public long IDSolicitacaoReembolsoBloqueio { get; set; }
        [Column("IDREGRAAPROVACAOMARKETING")]
        public long? IDRegraAprovacaoMarketing { get; set; }
        [Column("IDSOLICITACAOREEMBOLSO")]
        public long? IDSolicitacaoReembolso { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
    }
}
