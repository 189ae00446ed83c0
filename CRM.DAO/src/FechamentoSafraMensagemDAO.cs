/*
 * Loads the first FECHAMENTOSAFRAMENSAGEM row and saves a message entity through
 * AbstractDAO.SaveChanges.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao {
    public class FechamentoSafraMensagemDAO: AbstractDAO<FechamentoSafraMensagem> {

        public FechamentoSafraMensagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null): base(TransactionDB, Controller) { }

        /// <summary>
        /// There is no WHERE or ORDER BY, so if the table has several rows, which one is returned
        /// is up to the database; an empty table yields the default.
        /// </summary>
        public FechamentoSafraMensagem GetMensagem() {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true)) {

                oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + " FROM FECHAMENTOSAFRAMENSAGEM";                
                return oSQL.OpenFirstOrDefault<FechamentoSafraMensagem>();
            }
        }

        /// <summary>
        /// Delegates entirely to SaveChanges; whether this inserts or updates is decided in
        /// AbstractDAO.
        /// </summary>
        public void SalvarMensagem(FechamentoSafraMensagem FechamentoSafraMensagem) {
            SaveChanges(FechamentoSafraMensagem);
        }

    } // Final da Classe
} // Final do Namespace
