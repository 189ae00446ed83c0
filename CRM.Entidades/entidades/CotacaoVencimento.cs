using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("COTACAOVENCIMENTO")]
    public class CotacaoVencimento : SyncEntity
    {
        [Key] [Column("IDCOTACAOVENCIMENTO")]
        public long IDCotacaoVencimento { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }
        [Column("DATAVENCIMENTOPCP")]
        public DateTime? DataVencimentoPCP { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long? IDCondicaoDePagamento { get; set; }
        [Column("IDCOTACAO")]
        public long IDCotacao { get; set; }
        [Column("IDPRAZOCONDICAODEPAGAMENTO")]
        public long IDPrazoCondicaoDePagamento { get; set; }
        [Column("PARCELA")]
        public int Parcela { get; set; }
        [Column("PRAZO")]
        public string Prazo { get; set; }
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
