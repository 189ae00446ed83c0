using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSO")]
    public class SolicitacaoReembolso : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSO")]
        public long IDSolicitacaoReembolso { get; set; }
    }
}
