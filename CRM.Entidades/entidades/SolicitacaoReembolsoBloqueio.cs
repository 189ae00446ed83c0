using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSOBLOQUEIO")]
    public class SolicitacaoReembolsoBloqueio : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSOBLOQUEIO")]
        public long IDSolicitacaoReembolsoBloqueio { get; set; }
    }
}
