using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSOBLOQUEIOETAPAAPROVACAO")]
    public class SolicitacaoReembolsoBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSOBLOQUEIOETAPAAPROVACAO")]
        public long IDSolicitacaoReembolsoBloqueioEtapaAprovacao { get; set; }
    }
}
