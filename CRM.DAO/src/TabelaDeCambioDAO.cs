/*
 * Reads and writes exchange tables and answers lookups that depend on them. Get, Salvar and
 * Remover with their async forms hand the work to the generic methods of AbstractDAO. The custom
 * queries list the tables in force today for an input currency, optionally narrowed by deal type
 * through the deal-type link table. Another query lists the orders that point at a table. Each
 * query is opened on this DAO's TransactionDB and disposed at the end of its using block.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Inherits transaction handling and the column-list builder from AbstractDAO; its own methods
    /// are wrappers or single queries.
    /// </summary>
    public class TabelaDeCambioDAO : AbstractDAO<TabelaDeCambio>
    {
        public TabelaDeCambioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {

        }

        public TabelaDeCambio Get(long IDTabelaDeCambio)
        {
            return GetGeneric(IDTabelaDeCambio);
        }

        public async Task<TabelaDeCambio> GetAsync(long IDTabelaDeCambio)
        {
            return await GetGenericAsync(IDTabelaDeCambio);
        }

        public void Salvar(TabelaDeCambio TabelaDeCambio)
        {
            SaveChanges(TabelaDeCambio);
        }

        public async Task SalvarAsync(TabelaDeCambio TabelaDeCambio)
        {
            await SaveChangesAsync(TabelaDeCambio);
        }

        public void Remover(long IDTabelaDeCambio)
        {
            Remove(IDTabelaDeCambio);
        }

        /// <summary>
        /// Returns all rows with no filter; passing null to GetStringPersistableAttributes gives
        /// column names without an alias, matching the unaliased FROM.
        /// </summary>
        public List<TabelaDeCambio> GetList()
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM TABELADECAMBIO";

                return qry.Open<TabelaDeCambio>();
            }
        }


        /// <summary>
        /// "In force" means today falls between the start date and the end date, compared as dates.
        /// A null end date is replaced with today, so open-ended tables stay in force.
        /// </summary>
        public List<TabelaDeCambio> GetListVigentesByParametros(long IDPVMoeda)
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL = $@"SELECT {GetStringPersistableAttributes("TC")}
                                FROM TABELADECAMBIO TC
                                WHERE CURRENT_DATE BETWEEN DATE(TC.DATAINICIOVIGENCIA) AND COALESCE(DATE(TC.DATAFIMVIGENCIA), CURRENT_DATE)
                                AND TC.IDMOEDADEENTRADA = @IDPVMOEDA";

                qry.ParamByName["IDPVMOEDA"] = IDPVMoeda;

                return qry.Open<TabelaDeCambio>();
            }
        }

        /// <summary>
        /// A new PVPedidoDAO is built only to get the order column list with the PVP alias. The
        /// rows are then mapped as PVPedido, not as exchange tables.
        /// </summary>
        public List<PVPedido> GetPedidosQueUtilizamATabelaDeCambio(long IDTabelaDeCambio)
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL = $@"SELECT {new PVPedidoDAO().GetStringPersistableAttributes("PVP")} FROM PVPEDIDO PVP WHERE PVP.IDTABELADECAMBIO = @IDTABELADECAMBIO;";
                qry.ParamByName["IDTABELADECAMBIO"] = IDTabelaDeCambio;

                return qry.Open<PVPedido>();
            }
        }

        /// <summary>
        /// The exchange tables in force for the currency that the deal type may use: those linked
        /// to it, or every one when the deal type has no link.
        /// </summary>
        public List<TabelaDeCambio> GetListVigentesByParametros(long IDPVTipoDeNegociacao, long IDPVMoeda)
        {
            // The second EXISTS branch looks at the deal type alone. If deal type 4 is linked only
            // to table 10, only table 10 passes. If deal type 5 has no links at all, every
            // in-force table of the currency passes.
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL = $@"SELECT {GetStringPersistableAttributes("TC")}
                                FROM TABELADECAMBIO TC
                                WHERE CURRENT_DATE BETWEEN DATE(TC.DATAINICIOVIGENCIA) AND COALESCE(DATE(TC.DATAFIMVIGENCIA), CURRENT_DATE)
                                AND TC.IDMOEDADEENTRADA = @IDPVMOEDA
                                AND (EXISTS(SELECT 1 FROM TABELADECAMBIOTIPODENEGOCIACAO TN WHERE TN.IDTABELADECAMBIO = TC.IDTABELADECAMBIO AND TN.IDPVTIPODENEGOCIACAO = @IDPVTIPODENEGOCIACAO)
                                     OR NOT EXISTS(SELECT 1 FROM TABELADECAMBIOTIPODENEGOCIACAO TN WHERE TN.IDPVTIPODENEGOCIACAO = @IDPVTIPODENEGOCIACAO))";

                qry.ParamByName["IDPVMOEDA"] = IDPVMoeda;
                qry.ParamByName["IDPVTIPODENEGOCIACAO"] = IDPVTipoDeNegociacao;

                return qry.Open<TabelaDeCambio>();
            }
        }
    }
}
