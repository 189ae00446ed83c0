/*
 * Loads, saves and deletes PropostaCreditoVinculo records through the AbstractDAO base, which
 * supplies the by-id read, the save and the delete. The two list methods share one SQL builder, so
 * the synchronous and asynchronous versions run the same statement, each on a query created for
 * the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PropostaCreditoVinculoDAO : AbstractDAO<PropostaCreditoVinculo>
    {
        public PropostaCreditoVinculoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Fills the given query with a SELECT on PROPOSTACREDITOVINCULO under the alias VINC and
        /// binds the credit proposal id; the column list is built with the same alias, so renaming
        /// one means renaming the other.
        /// </summary>
        private void PreparaSQLGetListPropostaCreditoVinculo(long IDPropostaCredito, ISQLQuery oSQL)
        {
            var SQLBase =
            "SELECT " + GetStringPersistableAttributes("VINC") +
           @"
                               FROM PROPOSTACREDITOVINCULO VINC
                               WHERE VINC.IDPROPOSTACREDITO = @IDPROPOSTACREDITO";

            oSQL.SQL = SQLBase;

            // The id goes in as a bound parameter rather than as text concatenated into the SQL.
            oSQL.ParamByName["IDPROPOSTACREDITO"] = IDPropostaCredito;
        }

        public PropostaCreditoVinculo Get(long IDPropostaCreditoVinculo)
        {
            return GetGeneric(IDPropostaCreditoVinculo);
        }


        public List<PropostaCreditoVinculo> GetListPropostaCreditoVinculo(long IDPropostaCredito)
        {
            // The using block disposes the query object once Open has returned the rows.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListPropostaCreditoVinculo(IDPropostaCredito, oSQL);

                // Abre
                return oSQL.Open<PropostaCreditoVinculo>();
            }
        }

        public async Task<List<PropostaCreditoVinculo>> GetListPropostaCreditoVinculoAsync(long IDPropostaCredito)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListPropostaCreditoVinculo(IDPropostaCredito, oSQL);

                // Abre
                return await oSQL.OpenAsync<PropostaCreditoVinculo>();
            }
        }

        public void Salvar(PropostaCreditoVinculo PropostaCreditoVinculo)
        {
            SaveChanges(PropostaCreditoVinculo);
        }

        public void Excluir(long IDPropostaCreditoVinculo)
        {
            Remove(IDPropostaCreditoVinculo);
        }
    }
}
