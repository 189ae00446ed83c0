/*
 * Manages the links between an exchange table and the deal types that may use it.
 * TabelaDeCambioDAO relies on these links: a deal type with no link row here sees every in-force
 * table of the currency. Get, Salvar, Remover and their async forms pass through to AbstractDAO's
 * generic methods. The list queries return all links or the links of one exchange table, each on
 * the DAO's TransactionDB.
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
    /// Holds no state of its own; transaction and controller are passed on to AbstractDAO.
    /// </summary>
    public class TabelaDeCambioTipoDeNegociacaoDAO : AbstractDAO<TabelaDeCambioTipoDeNegociacao>
    {
        public TabelaDeCambioTipoDeNegociacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {

        }

        public TabelaDeCambioTipoDeNegociacao Get(long IDTabelaDeCambioTipoDeNegociacao)
        {
            return GetGeneric(IDTabelaDeCambioTipoDeNegociacao);
        }

        public async Task<TabelaDeCambioTipoDeNegociacao> GetAsync(long IDTabelaDeCambioTipoDeNegociacao)
        {
            return await GetGenericAsync(IDTabelaDeCambioTipoDeNegociacao);
        }

        public void Salvar(TabelaDeCambioTipoDeNegociacao TabelaDeCambioTipoDeNegociacao)
        {
            SaveChanges(TabelaDeCambioTipoDeNegociacao);
        }

        public async Task SalvarAsync(TabelaDeCambioTipoDeNegociacao TabelaDeCambioTipoDeNegociacao)
        {
            await SaveChangesAsync(TabelaDeCambioTipoDeNegociacao);
        }

        /// <summary>
        /// Removing the last link of a deal type widens what it can use in TabelaDeCambioDAO's
        /// deal-type lookup: from its linked tables to all in-force tables of the currency.
        /// </summary>
        public void Remover(long IDTabelaDeCambioTipoDeNegociacao)
        {
            Remove(IDTabelaDeCambioTipoDeNegociacao);
        }

        public List<TabelaDeCambioTipoDeNegociacao> GetList()
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM TabelaDeCambioTipoDeNegociacao";

                return qry.Open<TabelaDeCambioTipoDeNegociacao>();
            }
        }

        /// <summary>
        /// Lists the deal types linked to one exchange table; an exchange table with no rows here
        /// is not tied to any deal type by this table.
        /// </summary>
        public List<TabelaDeCambioTipoDeNegociacao> GetListByTabelaDeCambio(long IDTabelaDeCambio)
        {
            using (ISQLQuery qry = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                qry.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM TabelaDeCambioTipoDeNegociacao
                                WHERE IDTabelaDeCambio = @IDTABELADECAMBIO";

                qry.ParamByName["IDTABELADECAMBIO"] = IDTabelaDeCambio;

                return qry.Open<TabelaDeCambioTipoDeNegociacao>();
            }
        }

        /// <summary>
        /// Async version of GetListByTabelaDeCambio; the query stays open until the awaited read
        /// completes, then the using block disposes it.
        /// </summary>
        public async Task<List<TabelaDeCambioTipoDeNegociacao>> GetListByTabelaDeCambioAsync(long IDTabelaDeCambio)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                                FROM TabelaDeCambioTipoDeNegociacao
                                WHERE IDTabelaDeCambio = @IDTABELADECAMBIO";

                oSQL.ParamByName["IDTABELADECAMBIO"] = IDTabelaDeCambio;

                return await oSQL.OpenAsync<TabelaDeCambioTipoDeNegociacao>(false);
            }
        }

    }
}
