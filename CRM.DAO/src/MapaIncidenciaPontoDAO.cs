/*
 * Saves MAPAINCIDENCIAPONTO point rows and lists the points that belong to one MAPAINCIDENCIA. The
 * private Prepare method filters by IDMAPAINCIDENCIA and is shared by the sync and async list
 * methods, so both run the same statement.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class MapaIncidenciaPontoDAO : AbstractDAO<MapaIncidenciaPonto>
    {
        public MapaIncidenciaPontoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Saving passes straight to SaveChanges; no ID is generated here.
        /// </summary>
        public void Salvar(MapaIncidenciaPonto MapaIncidenciaPonto)
        {
            SaveChanges(MapaIncidenciaPonto);
        }
        public async Task SalvarAsync(MapaIncidenciaPonto MapaIncidenciaPonto)
        {
            await this.SaveChangesAsync(MapaIncidenciaPonto);
        }
        /// <summary>
        /// Binds IDMAPAINCIDENCIA as a parameter. With no ORDER BY, the points come back in
        /// whatever order the database returns them, so code that needs a fixed order must sort
        /// them itself.
        /// </summary>
        private void PrepareSQLGetPorMapaSolicitacao(ISQLQuery oSQL, long IDMapaIncidencia)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM MAPAINCIDENCIAPONTO
                           WHERE IDMAPAINCIDENCIA = @IDMAPAINCIDENCIA ";
            oSQL.ParamByName["IDMAPAINCIDENCIA"] = IDMapaIncidencia;
        }

        public async Task<List<MapaIncidenciaPonto>> GetListaPorMapaIncidenciaAsync(long IDMapaIncidencia)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetPorMapaSolicitacao(oSQL, IDMapaIncidencia);
                return await oSQL.OpenAsync<MapaIncidenciaPonto>();
            }
        }

        public List<MapaIncidenciaPonto> GetListaPorMapaIncidencia(long IDMapaIncidencia)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetPorMapaSolicitacao(oSQL, IDMapaIncidencia);
                return oSQL.Open<MapaIncidenciaPonto>();
            }
        }
    }
}
