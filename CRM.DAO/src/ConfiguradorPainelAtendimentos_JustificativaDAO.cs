/*
 * Reads rows of CONFIGURADORPAINELATENDIMENTOS_JUSTIFICATIVA as entities, either one row by its
 * own key or all rows tied to a given IDCONFIGURADORPAINELATENDIMENTOS. Every method creates a
 * fresh ISQLQuery from Contexto.Util on TransactionDB, sets its SQL, opens it, and disposes it at
 * the end of the using block. The single-row lookups share PreparaSQLGet, while the two list
 * methods each hold their own copy of the same filter query.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ConfiguradorPainelAtendimentos_JustificativaDAO : AbstractDAO<ConfiguradorPainelAtendimentos_Justificativa>
    {
        /// <summary>
        /// The optional transaction and controller are handed to AbstractDAO unchanged.
        /// </summary>
        public ConfiguradorPainelAtendimentos_JustificativaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        public ConfiguradorPainelAtendimentos_Justificativa Get(Int64 IDConfiguradorPainelAtendimentos_Justificativa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorPainelAtendimentos_Justificativa, oSQL);
                return oSQL.OpenFirstOrDefault<ConfiguradorPainelAtendimentos_Justificativa>();
            }
        }

        /// <summary>
        /// Uses the same SQL as Get through PreparaSQLGet. The await stays inside the using block,
        /// so the query is not disposed until the read is done.
        /// </summary>
        public async Task<ConfiguradorPainelAtendimentos_Justificativa> GetAsync(Int64 IDConfiguradorPainelAtendimentos_Justificativa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(IDConfiguradorPainelAtendimentos_Justificativa, oSQL);
                return await oSQL.OpenFirstOrDefaultAsync<ConfiguradorPainelAtendimentos_Justificativa>(false);
            }
        }

        /// <summary>
        /// The Int64 key is written into the text as digits, so 7 gives WHERE
        /// IDCONFIGURADORPAINELATENDIMENTOS_JUSTIFICATIVA = 7.
        /// </summary>
        void PreparaSQLGet(Int64 IDConfiguradorPainelAtendimentos_Justificativa, ISQLQuery oSQL)
        {
            oSQL.SQL = string.Format(@"SELECT {0} 
                            FROM CONFIGURADORPAINELATENDIMENTOS_JUSTIFICATIVA 
                           WHERE IDCONFIGURADORPAINELATENDIMENTOS_JUSTIFICATIVA = {1}", GetStringPersistableAttributes(), IDConfiguradorPainelAtendimentos_Justificativa);
        }

        /// <summary>
        /// This query text is repeated in GetPorIDConfiguradorPainelAtendimentos below. Any change
        /// to the filter or the column list must be made in both places, or the sync and async
        /// versions will return different rows.
        /// </summary>
        public async Task<List<ConfiguradorPainelAtendimentos_Justificativa>> GetPorIDConfiguradorPainelAtendimentosAsync(Int64 IDConfiguradorPainelAtendimentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM CONFIGURADORPAINELATENDIMENTOS_JUSTIFICATIVA 
                               WHERE IDCONFIGURADORPAINELATENDIMENTOS = {IDConfiguradorPainelAtendimentos}";
                return await oSQL.OpenAsync<ConfiguradorPainelAtendimentos_Justificativa>(false);
            }
        }

        public List<ConfiguradorPainelAtendimentos_Justificativa> GetPorIDConfiguradorPainelAtendimentos(Int64 IDConfiguradorPainelAtendimentos)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM CONFIGURADORPAINELATENDIMENTOS_JUSTIFICATIVA 
                               WHERE IDCONFIGURADORPAINELATENDIMENTOS = {IDConfiguradorPainelAtendimentos}";
                return oSQL.Open<ConfiguradorPainelAtendimentos_Justificativa>();
            }
        }
    }
}
