using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COTACAOVENCIMENTO")]
    public class CotacaoVencimento : SyncEntity
    {
        [Key] [Column("IDCOTACAOVENCIMENTO")]
        public long IDCotacaoVencimento { get; set; }
        [Column("DATA")]
        public DateTime? Data { get; set; }
        [NotMapped]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }
        [Column("DATAVENCIMENTOPCP")]
        public DateTime? DataVencimentoPCP { get; set; }
        [Column("DIASVENCIMENTO")]
        public int? DiasVencimento { get; set; }
        [NotMapped]
        public long? IDCondicaoDePagamento { get; set; }
        [Column("IDCOTACAO")]
        public long IDCotacao { get; set; }
        [Column("IDPRAZOCONDICAODEPAGAMENTO")]
        public long IDPrazoCondicaoDePagamento { get; set; }
        [NotMapped]
        public int Parcela { get; set; }
        [Column("PRAZO")]
        public int? Prazo { get; set; }
        [Column("PRAZOPCP")]
        public decimal? PrazoPCP { get; set; }
        [Column("VALOR")]
        public decimal Valor { get; set; }
        [Column("VALORFINANCEIRO")]
        public decimal ValorFinanceiro { get; set; }
        [Column("VALORTOTAL")]
        public decimal ValorTotal { get; set; }
    }
}
