/*
 * Reads, deletes and saves rows of the ESTAGIOMESES table, each linked to a parent through
 * IDESTAGIO. Every method opens its own query on the TransactionDB given to the constructor and
 * disposes it on return. Selects take their column list from GetStringPersistableAttributes and
 * sort by MES.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    [System.ComponentModel.DataAnnotations.Schema.Table("estagiomeses")]
    public class EstagioMesesDAO : AbstractDAO<EstagioMeses>
    {
        public EstagioMesesDAO(ITransactionDB transactionDB = null, DralaTraController Controller = null) : base(transactionDB, Controller)
        {}

        /// <summary>
        /// Returns the rows of one IDESTAGIO in MES order. The id is written into the SQL text as a
        /// number.
        /// </summary>
        public List<EstagioMeses> GetEstagioMeses(long IDEstagio)
        {
            using (ISQLQuery q = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                q.SQL = string.Format(@"SELECT {0} 
                                FROM ESTAGIOMESES
                                WHERE IDESTAGIO = {1}
                                ORDER BY MES", GetStringPersistableAttributes(), IDEstagio);
                return q.Open<EstagioMeses>();
            }
        }

        /// <summary>
        /// The ids are joined into a comma list, so 3 and 7 give IN(3,7). The list needs at least
        /// one id, or the IN clause has no values.
        /// </summary>
        public List<EstagioMeses> GetListByListIDEstagio(List<long> ListIDEstagio)
        {
            using (ISQLQuery q = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                q.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                                FROM ESTAGIOMESES
                                WHERE IDESTAGIO IN(" + string.Join(",", ListIDEstagio) + @")
                                ORDER BY MES";
                return q.Open<EstagioMeses>();
            }
        }

        /// <summary>
        /// Removes every row of one IDESTAGIO. The next method removes a single row by its own key.
        /// </summary>
        public void Excluir(long IDEstagio)
        {
            using (ISQLQuery q = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                q.SQL = $@"DELETE FROM ESTAGIOMESES WHERE IDESTAGIO = @IDESTAGIO";
                q.ParamByName["IDESTAGIO"] = IDEstagio;
                q.ExecSQL();
            }
        }

        public void ExcluirPorEstadioMeses(long IDEstagioMeses)
        {
            using (ISQLQuery q = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                q.SQL = $@"DELETE FROM ESTAGIOMESES WHERE IDESTAGIOMESES = @IDESTAGIOMESES";
                q.ParamByName["IDESTAGIOMESES"] = IDEstagioMeses;
                q.ExecSQL();
            }
        }

        public void Salvar(EstagioMeses estagioMeses)
        {
            SaveChanges(estagioMeses);
        }
    }
}
