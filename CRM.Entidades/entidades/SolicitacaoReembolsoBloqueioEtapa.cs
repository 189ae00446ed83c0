using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSOBLOQUEIOETAPA")]
    public class SolicitacaoReembolsoBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSOBLOQUEIOETAPA")]
        public long IDSolicitacaoReembolsoBloqueioEtapa { get; set; }
    }
}
