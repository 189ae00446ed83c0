/*
 * Queries and updates sales-forecast data tied to a price table, using the TransactionDB and
 * Controller passed to the AbstractDAO base. One method checks whether any forecast refers to a
 * given price table. The other rewrites the product value on the forecast product lines of every
 * forecast that uses that table. Each call opens its own disposable query object on the DAO's
 * transaction.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using static CRM.Entidades.entidades.Previsaovendas;

namespace CRM.DAO.dao {
    public class PrevisaoVendasDAO : AbstractDAO<Previsaovendas> {
        private readonly int LimitResultados;
        public PrevisaoVendasDAO(
           ITransactionDB TransactionDB = null,
           DralaTraController Controller = null,
           int LimitResultados = 0
       ) : base(TransactionDB, Controller) {
            this.LimitResultados = LimitResultados;
        }

        #region "Public"

        public bool ValidarSeTabelaFoiUtilizadaEmPrevisao(long IDPVTabelaPreco) {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB);
            oSQL.SQL = @"SELECT PRE.IDPREVISAOVENDAS
                               FROM PREVISAOVENDAS PRE
                              WHERE PRE.IDPVTABELAPRECO = @IDPVTABELAPRECO
                              LIMIT 1";
            oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
            List<long> oResult = oSQL.Open<long>();
            // LIMIT 1 keeps the list to at most one id, so the method returns true when at least
            // one forecast uses the table. A null list from Open is treated as false.
            return oResult == null ? false : oResult.Count() > 0;
        }

        public void AtualizarValorPrevisaoVendasProduto(long IDPVTabelaPreco, long IDProduto, decimal Valor) {
            using ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB);
            // The UPDATE ... FROM join restricts the change to product lines whose parent forecast
            // uses @IDPVTABELAPRECO. For example, if two forecasts on price table 7 each contain
            // product 5, both lines receive the new VALOR.
            oSQL.SQL = @"  UPDATE 
                                    PREVISAOVENDASPRODUTO PROD
                                SET 
                                    VALOR = @VALOR
                                FROM 
                                    PREVISAOVENDAS PREV
                                WHERE 
                                    PREV.IDPREVISAOVENDAS = PROD.IDPREVISAOVENDAS
                                    AND PREV.IDPVTABELAPRECO = @IDPVTABELAPRECO
                                    AND PROD.IDPRODUTO = @IDPRODUTO;";

            oSQL.ParamByName["VALOR"] = Valor;
            oSQL.ParamByName["IDPRODUTO"] = IDProduto;
            oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;

            oSQL.ExecSQL();
        }

        #endregion

    }
}
