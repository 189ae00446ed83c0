using System;
using SQLite;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao
{
    /// <summary>
    /// Installment of a quotation: value, due date and term; PrazoPCP and DataVencimentoPCP come from
    /// the payment condition's term, parcela is the installment number.
    /// </summary>
    public class CotacaoVencimento
    {
        [PrimaryKey, Column("IDCOTACAOVENCIMENTO")]
        public long Idcotacaovencimento { get; set; }

        [Column("IDCOTACAO")]
        public long? Idcotacao { get; set; }

        [Column("DATACADASTRO")]
        public DateTime? Datacadastro { get; set; }

        [Column("VALOR")]
        public decimal? Valor { get; set; }

        [Column("VALORFINANCEIRO")]
        public decimal? Valorfinanceiro { get; set; }

        [Column("VALORTOTAL")]
        public decimal? Valortotal { get; set; }

        [Column("DATAVENCIMENTO")]
        public DateTime? Datavencimento { get; set; }

        [Column("PRAZO")]
        public decimal? Prazo { get; set; }

        [Column("IDCONDICAODEPAGAMENTO")]
        public long? IdCondicaoDePagamento { get; set; }

        [Column("IDPRAZOCONDICAODEPAGAMENTO")]
        public long? Idprazocondicaodepagamento { get; set; }

        [Column("DIASDEVENCIMENTO_PCP")]
        public decimal? PrazoPCP { get; set; }

        [Column("DATAVENCIMENTO_PCP")]
        public DateTime? DataVencimentoPCP { get; set; }

        [Ignore]
        public int parcela { get; set; }
    }
}
