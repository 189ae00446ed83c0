/*
 * Reads and saves AgendadorTarefa records in the AGENDADORTAREFA table, building on AbstractDAO.
 * Each read opens a new ISQLQuery bound to the current TransactionDB, sets its SQL text and maps
 * the returned rows to entities. The using block disposes the query once the rows have been read.
 * PreparaSQLGet builds the shared SELECT, which can be limited to active rows, while the filtered
 * GetListAtivas overload writes its own aliased statement.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.contexto;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class AgendadorTarefaDAO : AbstractDAO<AgendadorTarefa>
    {
        #region Construtores

        /// <summary>
        /// Both optional arguments go to the base class, which provides the TransactionDB that
        /// every query here runs under.
        /// </summary>
        public AgendadorTarefaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, Int32 LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        #endregion

        #region Métodos

        /// <summary>
        /// Assigns oSQL.SQL instead of appending to it, so it must run before any other text is
        /// added; passing apenasAtivas as true adds WHERE ATIVO = 1.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, Boolean apenasAtivas = false)
        {
            oSQL.SQL =
           @"SELECT " + GetStringPersistableAttributes() +
           @"
                            FROM AGENDADORTAREFA ";
            if (apenasAtivas)
            {
                oSQL.SQL += " WHERE ATIVO = 1 ";
            }
        }

        public List<AgendadorTarefa> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<AgendadorTarefa>();
            }
        }
        public async Task<List<AgendadorTarefa>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<AgendadorTarefa>();
            }
        }

        public List<AgendadorTarefa> GetListAtivas()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, true);
                return oSQL.Open<AgendadorTarefa>();
            }
        }

        /// <summary>
        /// A non-empty Descricao is turned into an extra AND clause with single quotes doubled. In
        /// the web context it uses ILIKE; otherwise the text is upper-cased for LIKE. For example,
        /// "o'x" in the web context becomes AND C.DESCRICAO ILIKE '%o''x%'.
        /// </summary>
        public List<AgendadorTarefa> GetListAtivas(string Descricao = null, int? Limit = null)
        {
            if (!String.IsNullOrEmpty(Descricao))
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    Descricao = " AND C.DESCRICAO ILIKE '%" + Descricao.Replace("'", "''") + "%'";
                }
                else
                {
                    Descricao = " AND C.DESCRICAO LIKE UPPER('%" + Descricao.ToUpper().Replace("'", "''") + "%')";
                }
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // A null or zero Limit adds no LIMIT clause; a Limit of 5 appends LIMIT 5 after
                // the ORDER BY.
                oSQL.SQL =
               @"SELECT " + GetStringPersistableAttributes("C") +
               @"
                                FROM AGENDADORTAREFA C
                               WHERE C.ATIVO = 1 " + Descricao +
               @"
                               ORDER BY C.IDAGENDADORTAREFA
                               " + (Limit.GetValueOrDefault() == 0 ? "" : "LIMIT " + Limit) +
               @" ";

                return oSQL.Open<AgendadorTarefa>();
            }
        }

        public async Task<List<AgendadorTarefa>> GetListAtivasAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, true);
                return await oSQL.OpenAsync<AgendadorTarefa>();
            }
        }

        /// <summary>
        /// Saving is handed entirely to the base class SaveChanges, as is its async counterpart.
        /// </summary>
        public void Salvar(AgendadorTarefa AgendadorTarefa)
        {
            this.SaveChanges(AgendadorTarefa);
        }
        public async Task SalvarAsync(AgendadorTarefa AgendadorTarefa)
        {
            await this.SaveChangesAsync(AgendadorTarefa);
        }

        #endregion
    }
}
