using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSODESPESAS")]
    public class SolicitacaoReembolsoDespesas : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSODESPESAS")]
        public long IDSolicitacaoReembolsoDespesas { get; set; }
        [Column("DATA")]
        public DateTime Data { get; set; }
        [NotMapped]
        public object DespesasEntidade { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
        [Column("VALORUNITARIO")]
        public decimal ValorUnitario { get; set; }
    }
}
