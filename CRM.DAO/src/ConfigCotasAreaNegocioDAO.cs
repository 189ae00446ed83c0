/*
 * Saves and reads business-area quota configurations. Reads go through private Prepara methods
 * that set the SQL and parameters on a query opened on the DAO's transaction. The list lookup has
 * sync and async forms that share one preparer.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CRM.DAO.interfaces;
using CRM.DAO.dao;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfigCotasAreaNegocioDAO : AbstractDAO<ConfigCotasAreaNegocio>
    {
        public ConfigCotasAreaNegocioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
                : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Salva/altera registro
        /// </summary> 
        public void Salvar(ConfigCotasAreaNegocio ConfigCotasAreaNegocio)
        {
            // Passes the entity straight to the base SaveChanges with no ID assignment, unlike the
            // crop-monitoring DAOs, which fill in -1 IDs first.
            this.SaveChanges(ConfigCotasAreaNegocio);
        }
               

        /// <summary>
        /// Busca a primeira.
        /// </summary>
        /// <returns></returns>
        public ConfigCotasAreaNegocio GetFirst()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGetFirst(oSQL);

                return oSQL.OpenFirstOrDefault<ConfigCotasAreaNegocio>();
            }
        }
        private void PreparaSQLGetFirst(ISQLQuery oSQL)
        {
            // Sorting by IDCONFIGCOTASAREANEGOCIO and keeping one row makes GetFirst return the
            // lowest-ID configuration across all quota setups, or the default when the table is
            // empty.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CCAN") + @"
                            FROM CONFIGCOTASAREANEGOCIO CCAN	
                           ORDER BY CCAN.IDCONFIGCOTASAREANEGOCIO 
                           LIMIT 1";
        }

        /// <summary>
        /// Busca Lista de ConfigCotasAreaNegocio
        /// </summary>
        /// <param name="IDConfigCotas"></param>
        /// <returns></returns>
        public List<ConfigCotasAreaNegocio> GetListConfigCotasAreaNegocio(long IDConfigCotas)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGetList(oSQL, IDConfigCotas);

                return oSQL.Open<ConfigCotasAreaNegocio>();
            }
        }

        public async Task<List<ConfigCotasAreaNegocio>> GetListConfigCotasAreaNegocioAsync(long IDConfigCotas)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGetList(oSQL, IDConfigCotas);

                // Awaiting inside the using keeps the query alive until OpenAsync has completed.
                return await oSQL.OpenAsync<ConfigCotasAreaNegocio>();
            }
        }
        /// <summary>
        /// The parameter is named IDCONFIGCOTAS but is compared with the column
        /// IDCONFIGURADORCOTAS. Rows come back in ascending ID order, so IDs 12, 5 and 8 arrive as
        /// 5, 8, 12.
        /// </summary>
        private void PreparaSQLGetList(ISQLQuery oSQL, long IDConfigCotas)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CCAN") + @"
                            FROM CONFIGCOTASAREANEGOCIO CCAN 
                            WHERE CCAN.IDCONFIGURADORCOTAS =  @IDCONFIGCOTAS
                           ORDER BY CCAN.IDCONFIGCOTASAREANEGOCIO";
            oSQL.ParamByName["IDCONFIGCOTAS"] = IDConfigCotas;
        }
    }
}
