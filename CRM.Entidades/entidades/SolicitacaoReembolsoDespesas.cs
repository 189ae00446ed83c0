using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SOLICITACAOREEMBOLSODESPESAS")]
    public class SolicitacaoReembolsoDespesas : SyncEntity
    {
        [Key] [Column("IDSOLICITACAOREEMBOLSODESPESAS")]
        public long IDSolicitacaoReembolsoDespesas { get; set; }
        [Column("DATA")]
        public DateTime Data { get; set; }
        /// <summary>The marketing expense (DESPESASMARKETING.IDDESPESAMARKETING) the row is of.</summary>
        [Column("IDDESPESAMARKETING")]
        public long? IDDespesaMarketing { get; set; }
        [NotMapped]
        public DespesasMarketing DespesasEntidade { get; set; }
        [Column("IDSOLICITACAOREEMBOLSO")]
        public long? IDSolicitacaoReembolso { get; set; }
        [Column("IDSOLICITACAOREEMBOLSOGERAL")]
        public long? IDSolicitacaoReembolsoGeral { get; set; }
        [Column("INVESTIMENTOTOTAL")]
        public decimal? Investimentototal { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
        [Column("SR")]
        public string Sr { get; set; }
        [Column("VALORUNITARIO")]
        public decimal ValorUnitario { get; set; }
    }
}
