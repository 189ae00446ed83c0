/*
 * Lists the titles for one IDPARCEIRO, split by due date and each ordered by DATAVENCIMENTO. One
 * query returns overdue rows (before CURRENT_DATE), and the other returns rows due today or later.
 * Together they cover every title with a non-null due date, and both fill only the six selected
 * columns.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao {

    public class TituloDAO : AbstractDAO<Titulo> {

        public TituloDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) {

        }

        public List<Titulo> GetListTitulosVencidosPorIDParceiro(long IDParceiro) {

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                // The comparison uses the database server's CURRENT_DATE, not the application
                // clock. A title due today is excluded here and appears in
                // GetListTitulosAVencerPorIDParceiro instead.
                oSQL.SQL = $@"SELECT 
                                T.NUMEROTITULO, 
                                T.NUMEROPARCELA, 
                                T.VALOR,
                                T.VALORPAGO,
                                T.VALORABERTO,
                                T.DATAVENCIMENTO
                            FROM TITULO T 
                            WHERE IDPARCEIRO = @IDPARCEIRO AND T.DATAVENCIMENTO < CURRENT_DATE ORDER BY T.DATAVENCIMENTO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return oSQL.Open<Titulo>();

            }
        }

        public List<Titulo> GetListTitulosAVencerPorIDParceiro(long IDParceiro) {

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB)) {

                // Using >= places today's due date in this list, which keeps it disjoint from the
                // overdue query.
                oSQL.SQL = $@"SELECT 
                                T.NUMEROTITULO, 
                                T.NUMEROPARCELA, 
                                T.VALOR,
                                T.VALORPAGO,
                                T.VALORABERTO,
                                T.DATAVENCIMENTO
                            FROM TITULO T 
                            WHERE IDPARCEIRO = @IDPARCEIRO AND T.DATAVENCIMENTO >= CURRENT_DATE ORDER BY T.DATAVENCIMENTO";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return oSQL.Open<Titulo>();

            }
        }

    }
}
