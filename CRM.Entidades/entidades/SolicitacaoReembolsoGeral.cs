using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSOGERAL")]
    public class SolicitacaoReembolsoGeral : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSOGERAL")]
        public long IDSolicitacaoReembolsoGeral { get; set; }
    }
}
