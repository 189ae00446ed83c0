/*
 * Reads, saves and deletes PVPedidoBloqueioEtapaMotivo records. Fetching by key, saving and
 * deleting go straight to the generic helpers of AbstractDAO. The list queries build SQL text from
 * the base class's persistable column list, bind one named parameter and read the rows in either a
 * blocking or an async call. Each list query opens its own ISQLQuery on the DAO's TransactionDB
 * and disposes of it once the rows are read.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVPedidoBloqueioEtapaMotivoDAO : AbstractDAO<PVPedidoBloqueioEtapaMotivo>
    {
        /// <summary>
        /// The transaction and controller go to the base class, and the list queries below use that
        /// transaction through this.TransactionDB.
        /// </summary>
        public PVPedidoBloqueioEtapaMotivoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Fetches one record by its key through the base class's generic lookup.
        /// </summary>
        public PVPedidoBloqueioEtapaMotivo Get(long IDPVPedidoBloqueioEtapaMotivo)
        {
            return GetGeneric(IDPVPedidoBloqueioEtapaMotivo);
        }

        public async Task<PVPedidoBloqueioEtapaMotivo> GetAsync(long IDPVPedidoBloqueioEtapaMotivo)
        {
            return await GetGenericAsync(IDPVPedidoBloqueioEtapaMotivo);
        }

        /// <summary>
        /// Returns every motive row linked to the given blocking stage ID.
        /// </summary>
        public async Task<List<PVPedidoBloqueioEtapaMotivo>> GetListByIDPVPedidoBloqueioEtapaAsync(long IDPVPedidoBloqueioEtapa)
        {
            // The await runs inside the using block, so the query is disposed only after OpenAsync
            // has finished reading.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                // The column list takes the alias P so that each column matches the FROM alias.
                oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes("P") + @"
                               FROM PVPEDIDOBLOQUEIOETAPAMOTIVO P
                               WHERE P.IDPVPEDIDOBLOQUEIOETAPA = @IDPVPEDIDOBLOQUEIOETAPA";

                // The stage ID is bound as a named parameter rather than joined into the SQL text.
                oSQL.ParamByName["IDPVPEDIDOBLOQUEIOETAPA"] = IDPVPedidoBloqueioEtapa;

                return await oSQL.OpenAsync<PVPedidoBloqueioEtapaMotivo>();
            }
        }

        /// <summary>
        /// Blocking version of the stage query above, with the same SQL and the same parameter.
        /// </summary>
        public List<PVPedidoBloqueioEtapaMotivo> GetListByIDPVPedidoBloqueioEtapa(long IDPVPedidoBloqueioEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes("P") + @"
                               FROM PVPEDIDOBLOQUEIOETAPAMOTIVO P
                               WHERE P.IDPVPEDIDOBLOQUEIOETAPA = @IDPVPEDIDOBLOQUEIOETAPA";

                oSQL.ParamByName["IDPVPEDIDOBLOQUEIOETAPA"] = IDPVPedidoBloqueioEtapa;

                return oSQL.Open<PVPedidoBloqueioEtapaMotivo>();
            }
        }

        /// <summary>
        /// Saving is handed to the base class's SaveChangesAsync.
        /// </summary>
        public async Task SalvarAsync(PVPedidoBloqueioEtapaMotivo PVPedidoBloqueioEtapaMotivo)
        {
            await base.SaveChangesAsync(PVPedidoBloqueioEtapaMotivo);
        }

        /// <summary>
        /// Filters on the motive's own ID, not on the stage ID, and returns the matching rows as a
        /// list.
        /// </summary>
        public List<PVPedidoBloqueioEtapaMotivo> GetListPVPedidoBloqueioEtapaMotivo(long IDPVPedidoBloqueioEtapaMotivo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                PreparaSQLGetListPVPedidoBloqueioEtapaMotivo(IDPVPedidoBloqueioEtapaMotivo, oSQL);

                return oSQL.Open<PVPedidoBloqueioEtapaMotivo>();
            }
        }

        public async Task<List<PVPedidoBloqueioEtapaMotivo>> GetListPVPedidoBloqueioEtapaMotivoAsync(long IDPVPedidoBloqueioEtapaMotivo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true, false))
            {
                PreparaSQLGetListPVPedidoBloqueioEtapaMotivo(IDPVPedidoBloqueioEtapaMotivo, oSQL);

                return await oSQL.OpenAsync<PVPedidoBloqueioEtapaMotivo>();
            }
        }

        /// <summary>
        /// Shared by the blocking and async versions so both run the same SQL. It must be called
        /// before Open or OpenAsync.
        /// </summary>
        private void PreparaSQLGetListPVPedidoBloqueioEtapaMotivo(long IDPVPedidoBloqueioEtapaMotivo, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + base.GetStringPersistableAttributes("PBM") + @"
                               FROM PVPEDIDOBLOQUEIOETAPAMOTIVO PBM
                               WHERE PBM.IDPVPEDIDOBLOQUEIOETAPAMOTIVO = @IDPVPEDIDOBLOQUEIOETAPAMOTIVO";
            oSQL.ParamByName["IDPVPEDIDOBLOQUEIOETAPAMOTIVO"] = IDPVPedidoBloqueioEtapaMotivo;
        }
        /// <summary>
        /// Deletes a record by its ID through the base class's Remove.
        /// </summary>
        public void Excluir(long IDPVPedidoBloqueioEtapaMotivo)
        {
            base.Remove(IDPVPedidoBloqueioEtapaMotivo);
        }
    }
}
