/*
 * Reads, saves and deletes AvaliacaoComercialItemAplicado rows on top of AbstractDAO. Get,
 * GetAsync, Salvar and Excluir pass the ID or entity straight to the base class. The list reads
 * each create their own ISQLQuery, fill it and return the mapped rows. The sync and async reads by
 * parent IDAVALIACAOCOMERCIALAPLICADA share PreparaSQLGetListAvaliacaoComercialItemAplicado, so
 * both run the same statement, and a third read fetches a chosen set of item IDs through an IN
 * list.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AvaliacaoComercialItemAplicadoDAO : AbstractDAO<AvaliacaoComercialItemAplicado>
    {
        public AvaliacaoComercialItemAplicadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        { }

        public AvaliacaoComercialItemAplicado Get(long IDAvaliacaoComercialItemAplicado)
        {
            return GetGeneric(IDAvaliacaoComercialItemAplicado);
        }

        public async Task<AvaliacaoComercialItemAplicado> GetAsync(long IDAvaliacaoComercialItemAplicado)
        {
            return await GetGenericAsync(IDAvaliacaoComercialItemAplicado);
        }
        public void Salvar(AvaliacaoComercialItemAplicado AvaliacaoComercialItemAplicado)
        {
            SaveChanges(AvaliacaoComercialItemAplicado);
        }

        public void Excluir(long IDAvaliacaoComercialItemAplicado)
        {
            Remove(IDAvaliacaoComercialItemAplicado);
        }        

        /// <summary>
        /// Returns all items belonging to one IDAVALIACAOCOMERCIALAPLICADA, in the order set by the
        /// shared preparation helper.
        /// </summary>
        public List<AvaliacaoComercialItemAplicado> GetListAvaliacaoComercialItem(long IDAvaliacaoComercialAplicada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGetListAvaliacaoComercialItemAplicado(IDAvaliacaoComercialAplicada, oSQL);
                return oSQL.Open<AvaliacaoComercialItemAplicado>();
            }
        }

        public async Task<List<AvaliacaoComercialItemAplicado>> GetListAvaliacaoComercialItemAsync(long IDAvaliacaoComercialAplicada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGetListAvaliacaoComercialItemAplicado(IDAvaliacaoComercialAplicada, oSQL);
                // Awaiting inside the using keeps the query alive until OpenAsync completes; the
                // using block disposes it only afterwards.
                return await oSQL.OpenAsync<AvaliacaoComercialItemAplicado>(false);
            }
        }

        /// <summary>
        /// Builds, without running, the statement for one parent ID; ORDER BY 1 sorts by the first
        /// column that GetStringPersistableAttributes lists.
        /// </summary>
        private void PreparaSQLGetListAvaliacaoComercialItemAplicado(long idavaliacaocomercialaplicada, ISQLQuery oSQL)
        {
            // The "CAI" argument is the same alias the FROM and WHERE clauses give the table.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CAI")  +
                    @"           FROM AVALIACAOCOMERCIALITEMAPLICADO CAI
                               WHERE CAI.IDAVALIACAOCOMERCIALAPLICADA = @IDAVALIACAOCOMERCIALAPLICADA ORDER BY 1";

            oSQL.ParamByName["IDAVALIACAOCOMERCIALAPLICADA"] = idavaliacaocomercialaplicada;
        }

        /// <summary>
        /// Returns the items whose own IDs appear in the array, sorted by the first selected
        /// column.
        /// </summary>
        public List<AvaliacaoComercialItemAplicado> GetListByConfiguradorAvaliacaoComercialItem(long[] idsAvaliacaoComercialItemAplicado)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The IDs are written into the SQL text rather than bound as parameters:
                // string.Join turns {3, 7} into "3, 7", giving IN (3, 7).
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CAI") +
                        @"           FROM AVALIACAOCOMERCIALITEMAPLICADO CAI
                               WHERE CAI.IDAVALIACAOCOMERCIALITEMAPLICADO IN (" + string.Join(", ", idsAvaliacaoComercialItemAplicado) + ") ORDER BY 1";
                return oSQL.Open<AvaliacaoComercialItemAplicado>();
            }
        }
    }
}
