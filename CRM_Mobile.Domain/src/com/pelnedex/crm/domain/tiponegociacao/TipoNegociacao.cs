/*
 * Maps negotiation types and their links to payment conditions. TipoNegociacao carries code,
 * description, business group and three decimal flags; TipoNegociacaoCondicaoPagamento ties a
 * negotiation type to a payment condition over a validity window.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.tiponegociacao
{
    public class TipoNegociacao
    {
        [ColumnAttribute("IDTIPONEGOCIACAO")]
        public long idTipoNegociacao { get; set; }

        [ColumnAttribute("CODIGO")]
        public decimal codigo { get; set; }

        [ColumnAttribute("DESCRICAO")]
        public string descricao { get; set; }

        [ColumnAttribute("IDGRUPOEMPRESARIAL")]
        public long idGrupoEmpresarial { get; set; }

        /// <summary>
        /// ativo, obrigarobservacao and permiteDescAcrescItensPedido are decimals, not bools, so
        /// read them as numbers.
        /// </summary>
        [ColumnAttribute("ATIVO")]
        public decimal ativo { get; set; }

        [ColumnAttribute("OBRIGAROBSERVACAO")]
        public decimal obrigarobservacao { get; set; }

        [ColumnAttribute("PERMITEDESCACRESCITENSPEDIDO")]
        public decimal permiteDescAcrescItensPedido { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }

    public class TipoNegociacaoCondicaoPagamento
    {
        [ColumnAttribute("IDTIPONEGOCIACAOCONDICAOPAGAMENTO")]
        public long id { get; set; }
        [ColumnAttribute("IDTIPONEGOCIACAO")]
        public long idTipoNegociacao { get; set; }
        [ColumnAttribute("IDCONDICAODEPAGAMENTO")]
        public long idCondicaoPagamento { get; set; }
        [ColumnAttribute("DATAINICIOVIGENCIA")]
        public DateTime dataInicioVigencia { get; set; }
        /// <summary>
        /// dataFimVigencia is nullable, so a link may have no end date, while dataInicioVigencia
        /// always holds a value.
        /// </summary>
        [ColumnAttribute("DATAFIMVIGENCIA")]
        public DateTime? dataFimVigencia { get; set; }
    }
}
