/*
 * Reads the product-class rows of a business-area quota configuration. The sync and async getters
 * both call the same private preparer on a query bound to the DAO's transaction. They therefore
 * run the same SQL and differ only in Open versus OpenAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using CRM.DAO.interfaces;
using CRM.DAO.dao;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ConfigCotasAreaNegocioClasseProdutoDAO : AbstractDAO<ConfigCotasAreaNegocioClasseProduto>
    {
        public ConfigCotasAreaNegocioClasseProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
                : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Busca por area de negócio.        
        /// </summary>
        /// <param name="IDConfigCotasAreaNegocio"></param>
        /// <returns></returns>
        public List<ConfigCotasAreaNegocioClasseProduto> GetByIDConfigCotasAreaNegocio(long IDConfigCotasAreaNegocio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGetByIDConfigCotasAreaNegocio(IDConfigCotasAreaNegocio, oSQL);

                return oSQL.Open<ConfigCotasAreaNegocioClasseProduto>();
            }
        }


        /// <summary>
        /// The await sits inside the using block, so the query is disposed only after OpenAsync has
        /// finished reading the rows.
        /// </summary>
        public async Task< List<ConfigCotasAreaNegocioClasseProduto>> GetByIDConfigCotasAreaNegocioAsync(long IDConfigCotasAreaNegocio)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                this.PreparaSQLGetByIDConfigCotasAreaNegocio(IDConfigCotasAreaNegocio, oSQL);

                return await oSQL.OpenAsync<ConfigCotasAreaNegocioClasseProduto>();
            }
        }
        /// <summary>
        /// Selects each row whose IDCONFIGCOTASAREANEGOCIO equals the argument, with columns
        /// prefixed by alias C. The result has no fixed order and is empty when nothing matches.
        /// </summary>
        private void PreparaSQLGetByIDConfigCotasAreaNegocio(long IDConfigCotasAreaNegocio, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                            FROM CONFIGCOTASAREANEGOCIOCLASSEPRODUTO C
                            WHERE C.IDCONFIGCOTASAREANEGOCIO = @IDCONFIGCOTASAREANEGOCIO";
            oSQL.ParamByName["IDCONFIGCOTASAREANEGOCIO"] = IDConfigCotasAreaNegocio;
        }
    }   
}
