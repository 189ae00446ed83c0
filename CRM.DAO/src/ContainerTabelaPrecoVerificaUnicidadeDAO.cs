/*
 * Finds price tables whose validity overlaps a given one, as input to a uniqueness check. One
 * query reads every other table in the same currency whose period overlaps the given table's
 * period. Each table comes with its linked payment conditions, freight tables, users, branches,
 * destination states, billing locations and items, and the rows are mapped onto
 * ContainerTabelaPrecoVerificaUnicidade. Open-ended periods are closed at the supplied current
 * date and time so they can be compared.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ContainerTabelaPrecoVerificaUnicidadeDAO : AbstractDAO<ContainerTabelaPrecoVerificaUnicidade>
    {
        public ContainerTabelaPrecoVerificaUnicidadeDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// pvTabelaPreco supplies the ID to exclude, the currency and the period. dataHoraAtual
        /// replaces every missing end date and the dates of links that do not exist.
        /// </summary>
        public List<ContainerTabelaPrecoVerificaUnicidade> GetListContainerTabelaPrecoVerificaUnicidade(PVTabelaPreco pvTabelaPreco, DateTime dataHoraAtual, List<ContainerTabelaPrecoVerificaUnicidade> containerTabelaPrecoVerificaUnicidade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(null, true, false))
            {
                // Every child table is LEFT JOINed on the price table, so a table gets one row per
                // combination of its links: two conditions, three users and one item give 2 × 3 ×
                // 1 = 6 rows. A table with no link of some kind still appears, with -1 as that
                // link's ID and @DATAATUAL as both of its dates. Freight per condition (TABCONFRE)
                // is joined through TABCON, so it appears only next to the condition it belongs
                // to.
                oSQL.SQL = @"SELECT 
	                            TAB.IDPVTABELAPRECO
	                            , TAB.DESCRICAO
	                            , TAB.DATAHORAINICIOVIGENCIA AS INICIOVIGENCIA
	                            , COALESCE(TAB.DATAHORAFIMVIGENCIA, @DATAATUAL) AS FIMVIGENCIA
	                            , COALESCE(TABCON.IDPVCONDICAOPAGAMENTO, -1) AS IDPVCONDICAOPAGAMENTO
	                            , COALESCE(TABCON.DATAHORAINICIOVIGENCIA, @DATAATUAL) AS INICIOVIGENCIA_CONDICAO
	                            , COALESCE(TABCON.DATAHORAFIMVIGENCIA, @DATAATUAL) AS FIMVIGENCIA_CONDICAO
                                , COALESCE(TABCONFRE.IDTABELAPRECOFRETE, -1) AS IDPVCONDICAOTABELAFRETE
	                            , COALESCE(TABCONFRE.DATAHORAINICIOVIGENCIA, @DATAATUAL) AS INICIOVIGENCIA_CONDICAOFRETE
	                            , COALESCE(TABCONFRE.DATAHORAFIMVIGENCIA, @DATAATUAL) AS FIMVIGENCIA_CONDICAOFRETE
	                            , COALESCE(TABFRE.IDTABELAPRECOFRETE, -1) AS IDPVTABELAFRETE
	                            , COALESCE(TABFRE.DATAHORAINICIOVIGENCIA, @DATAATUAL) AS INICIOVIGENCIA_FRETE
	                            , COALESCE(TABFRE.DATAHORAFIMVIGENCIA, @DATAATUAL) AS FIMVIGENCIA_FRETE
	                            , COALESCE(TABUSER.IDUSUARIO, -1) AS IDUSUARIO
	                            , COALESCE(TABUSER.DATAHORAINICIOVIGENCIA, @DATAATUAL) AS INICIOVIGENCIA_USER
	                            , COALESCE(TABUSER.DATAHORAFIMVIGENCIA, @DATAATUAL) AS FIMVIGENCIA_USER
	                            , COALESCE(TABFILIAL.IDFILIAL, -1) AS IDFILIAL
	                            , COALESCE(TABFILIAL.DATAHORAINICIOVIGENCIA, @DATAATUAL) AS INICIOVIGENCIA_FILIAL
	                            , COALESCE(TABFILIAL.DATAHORAFIMVIGENCIA, @DATAATUAL) AS FIMVIGENCIA_FILIAL
	                            , COALESCE(TABDESTINO.IDUNIDADEFEDERATIVA, -1) AS IDUFDESTINO
	                            , COALESCE(TABDESTINO.DATAHORAINICIOVIGENCIA, @DATAATUAL) AS INICIOVIGENCIA_UFDESTINO
	                            , COALESCE(TABDESTINO.DATAHORAFIMVIGENCIA, @DATAATUAL) AS FIMVIGENCIA_UFDESTINO
	                            , COALESCE(TABLOCAL.IDLOCAL, -1) AS IDLOCAL
	                            , COALESCE(TABLOCAL.DATAHORAINICIOVIGENCIA, @DATAATUAL) AS INICIOVIGENCIA_LOCAL
	                            , COALESCE(TABLOCAL.DATAHORAFIMVIGENCIA, @DATAATUAL) AS FIMVIGENCIA_LOCAL
	                            , COALESCE(TABITEM.IDPRODUTO, -1) AS IDITEM
	                            , COALESCE(TABITEM.DATAHORAINICIOVIGENCIA, @DATAATUAL) AS INICIOVIGENCIA_ITEM
	                            , COALESCE(TABITEM.DATAHORAFIMVIGENCIA, @DATAATUAL) AS FIMVIGENCIA_ITEM
                            FROM
	                            PVTABELAPRECO TAB
                            LEFT JOIN PVTABELAPRECOCONDICAO TABCON
	                            ON TABCON.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
                            LEFT JOIN PVTABELAPRECOTABELAFRETE TABFRE
	                            ON TABFRE.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
                            LEFT JOIN  PVTABELAPRECOCONDICAOTABELAFRETE TABCONFRE
                                ON TABCONFRE.IDPVTABELAPRECOCONDICAO = TABCON.IDPVTABELAPRECOCONDICAO
                            LEFT JOIN PVTABELAPRECOUSUARIO TABUSER
	                            ON TABUSER.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
                            LEFT JOIN PVTABELAPRECOFILIAL TABFILIAL
	                            ON TABFILIAL.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
                            LEFT JOIN PVTABELAPRECOUFDESTINO TABDESTINO
	                            ON TABDESTINO.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
                            LEFT JOIN PVTABELAPRECOLOCALFATURAMENTO TABLOCAL
	                            ON TABLOCAL.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
                            LEFT JOIN PVTABELAPRECOITEM TABITEM
	                            ON TABITEM.IDPVTABELAPRECO = TAB.IDPVTABELAPRECO
                            WHERE
	                            TAB.IDPVTABELAPRECO != @IDPVTABELAPRECO
	                            AND TAB.IDPVMOEDA = @IDPVMOEDA
	                            AND (TAB.DATAHORAINICIOVIGENCIA BETWEEN @INICIOVIGENCIA AND @FIMVIGENCIA
		                            OR COALESCE(TAB.DATAHORAFIMVIGENCIA, @DATAATUAL) BETWEEN @INICIOVIGENCIA AND @FIMVIGENCIA
                                    OR @INICIOVIGENCIA BETWEEN TAB.DATAHORAINICIOVIGENCIA AND COALESCE(TAB.DATAHORAFIMVIGENCIA, @DATAATUAL)
	                            )";
                // Excluding the table's own ID keeps an existing table from matching itself when
                // it is checked again.
                oSQL.ParamByName["IDPVTABELAPRECO"] = pvTabelaPreco.IDPVTabelaPreco;
                oSQL.ParamByName["IDPVMOEDA"] = pvTabelaPreco.IDPVMoeda;
                oSQL.ParamByName["DATAATUAL"] = dataHoraAtual;
                oSQL.ParamByName["INICIOVIGENCIA"] = pvTabelaPreco.DataHoraInicioVigencia;
                // The overlap test passes when the other table's start lies in this period, when
                // its end (the current time if it has none) lies in it, or when this period's
                // start lies inside the other table's period. Take this period as days 10 to 20
                // with the current day 15. A table from day 5 with no end matches by the second
                // test, since its end becomes 15; a table from day 5 to 30 matches only by the
                // third.
                oSQL.ParamByName["FIMVIGENCIA"] = pvTabelaPreco.DataHoraFimVigencia ?? dataHoraAtual;

                // Runs synchronously and returns every row, repeated link combinations included,
                // without grouping.
                return oSQL.Open<ContainerTabelaPrecoVerificaUnicidade>();
            }
        }
    }
}
