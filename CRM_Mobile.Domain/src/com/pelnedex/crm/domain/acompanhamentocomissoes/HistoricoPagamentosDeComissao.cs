/*
 * Maps one commission payment record per row: the partner and user paid, the payment date, a
 * description, the amount paid and an ERP key, with idHistoricoPagamentosDeComissao as primary
 * key.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.acompanhamentocomissoes
{
	public class HistoricoPagamentosDeComissao
	{
        [PrimaryKey]
        [Column("IDHISTORICOPAGAMENTOSDECOMISSAO")]
        public long idHistoricoPagamentosDeComissao { get; set; }

        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; }

        [Column("USUARIO")]
        public string usuario { get; set; }

        [Column("DATAPAGAMENTOCOMISSAO")]
        public DateTime dataPagamentoComissao { get; set; }

        [Column("DESCRICAOPAGAMENTO")]
        public string descricaoPagamento { get; set; }

        [Column("VALORPAGO")]
        public decimal valorPago { get; set; }

        [Column("CHAVEERP")]
        public string chaveErp { get; set; }	}
}
