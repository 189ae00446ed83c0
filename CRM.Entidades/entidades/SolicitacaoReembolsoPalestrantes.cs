using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSOPALESTRANTES")]
    public class SolicitacaoReembolsoPalestrantes : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSOPALESTRANTES")]
        public long IDSolicitacaoReembolsoPalestrantes { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
