/*
 * Reads and writes the JORNADADETRABALHOPOSTOSDETRABALHO rows that link a jornada to a posto de
 * trabalho. Each read opens an ISQLQuery from Contexto.Util on the DAO's TransactionDB inside a
 * using block, so the query is disposed after the rows are mapped. A private helper fills the SQL,
 * then Open or OpenAsync maps rows to entities. Saving and removal go straight to the inherited
 * SaveChanges and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class JornadaDeTrabalhoPostosDeTrabalhoDAO : AbstractDAO<JornadaDeTrabalhoPostosDeTrabalho>
    {
        public JornadaDeTrabalhoPostosDeTrabalhoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) :
              base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// WHERE 1 = 1 lets each optional filter be appended as " AND ..." with no first-filter
        /// check. Passing no IDs selects every row. For example, IDJornadaDeTrabalho 7 alone yields
        /// "... WHERE 1 = 1 AND IDJORNADADETRABALHO = 7".
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL,
            long? IDJornadaDeTrabalhoPostosDeTrabalho = null, long? IDJornadaDeTrabalho = null)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM JORNADADETRABALHOPOSTOSDETRABALHO
                           WHERE 1 = 1 ";

            if (IDJornadaDeTrabalhoPostosDeTrabalho != null)
            {
                oSQL.SQL += string.Format(" AND IDJORNADADETRABALHOPOSTOSDETRABALHO = {0} ", IDJornadaDeTrabalhoPostosDeTrabalho);
            }

            if (IDJornadaDeTrabalho != null)
            {
                oSQL.SQL += string.Format(" AND IDJORNADADETRABALHO = {0} ", IDJornadaDeTrabalho);
            }
        }

        /// <summary>
        /// No filter is passed, so the result holds every row of the table.
        /// </summary>
        public async Task<List<JornadaDeTrabalhoPostosDeTrabalho>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<JornadaDeTrabalhoPostosDeTrabalho>();
            }
        }

        public void Salvar(JornadaDeTrabalhoPostosDeTrabalho JornadaDeTrabalhoPostosDeTrabalho)
        {
            SaveChanges(JornadaDeTrabalhoPostosDeTrabalho);
        }

        public void Excluir(long IDJornadaDeTrabalhoPostosDeTrabalho)
        {
            Remove(IDJornadaDeTrabalhoPostosDeTrabalho);
        }

        /// <summary>
        /// Passes null for the row ID so only the jornada filter applies.
        /// </summary>
        public List<JornadaDeTrabalhoPostosDeTrabalho> GetListPorJornadaDeTrabalho(long IDJornadaDeTrabalho)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, null, IDJornadaDeTrabalho);
                return oSQL.Open<JornadaDeTrabalhoPostosDeTrabalho>();
            }
        }

        public List<JornadaDeTrabalhoPostosDeTrabalho> GetIDPostoDeTrabalho(long IDPostoDeTrabalho)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGetPorID(oSQL, IDPostoDeTrabalho);
                return oSQL.Open<JornadaDeTrabalhoPostosDeTrabalho>();
            }
        }

        private void PreparaSQLGetPorID(ISQLQuery oSQL, long IDPostoDeTrabalho)
        {
            oSQL.SQL = @"SELECT IDJORNADADETRABALHOPOSTOSDETRABALHO,
	                        IDJORNADADETRABALHO,
	                        IDPOSTODETRABALHO
                        FROM JORNADADETRABALHOPOSTOSDETRABALHO
                        WHERE IDPOSTODETRABALHO = @IDPOSTODETRABALHO";

            oSQL.ParamByName["IDPOSTODETRABALHO"] = IDPostoDeTrabalho;
        }

    }
}
