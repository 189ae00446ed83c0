/*
 * Reads the campaign row for a price-table and payment-condition pair, joining
 * CONDICAOTABELAPRECOCAMPANHA to its parent CONDICAOTABELAPRECO and keeping only a campaign entry
 * that is valid today. The class is marked obsolete with the error flag, so any code that names it
 * fails to compile.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;

namespace CRM.DAO.dao
{
    [Obsolete("Não utilizar", true)]
    public class CondicaoTabelaPrecoCampanhaDAO : AbstractDAO<CondicaoTabelaPrecoCampanha>
    {
        public CondicaoTabelaPrecoCampanhaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
                  : base(TransactionDB, Controller)
        {

        }


        /// <summary>
        /// Returns the first matching campaign row, or the default when none matches. The SQL has
        /// no ORDER BY, so when several rows match, the database decides which comes first.
        /// </summary>
        public CondicaoTabelaPrecoCampanha GetCampanhaTrocaPorCondicaoDePagamentoAndTabelaDePreco(long IDTabelaDePreco, long IDCondicaoDePagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // A missing DATAFIMVIGENCIA becomes today, so an open-ended condition counts as
                // current from its start date on. A null PONTUALIDADE passes the date test, and a
                // null CAMPANHA counts as 0, so that row is dropped.
                oSQL.SQL = @"SELECT C.IDCONDICAOTABELAPRECOCAMPANHA,
                                    C.IDCONDICAOTABELAPRECO,
                                    C.DESCRICAOMIX,
                                    C.QUANTIDADEPRODUTO,
                                    C.QUANTIDADEMINIMA,
                                    C.DESCONTOMIX,
                                    C.DESCONTOMIXCOMPLEMENTAR,
                                    C.PONTUALIDADE
                               FROM CONDICAOTABELAPRECOCAMPANHA C
                                 INNER JOIN CONDICAOTABELAPRECO CTP ON (C.IDCONDICAOTABELAPRECO = CTP.IDCONDICAOTABELAPRECO)
                             WHERE CTP.IDTABELADEPRECO = @IDTABELADEPRECO
                               AND CTP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                               AND CURRENT_DATE BETWEEN CTP.DATAINICIOVIGENCIA AND COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND COALESCE(C.PONTUALIDADE, CURRENT_DATE) >= CURRENT_DATE
                               AND COALESCE(CTP.CAMPANHA, 0) = 1";
                oSQL.ParamByName["IDTABELADEPRECO"] = IDTabelaDePreco;
                oSQL.ParamByName["IDCONDICAODEPAGAMENTO"] = IDCondicaoDePagamento;

                return oSQL.OpenFirstOrDefault<CondicaoTabelaPrecoCampanha>();
            }
        }
    }
}
