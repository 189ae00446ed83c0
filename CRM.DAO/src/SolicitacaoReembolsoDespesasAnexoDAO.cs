/*
 * Reads, saves and removes the attachments of reembolso despesas. Lookup by own key, saving and
 * deletion go through AbstractDAO's generic helpers. The per-despesa listing runs its own
 * parameterized SELECT, in sync and async forms that share the same SQL text and parameter. All
 * work runs on the TransactionDB passed to the constructor, or on the base default when none is
 * given.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe do DAO referente a entidade: SolicitacaoReembolsoDespesasAnexo
    /// </summary>
    public class SolicitacaoReembolsoDespesasAnexoDAO : AbstractDAO<SolicitacaoReembolsoDespesasAnexo>
    {
        /// <summary>
        /// Construtor da classe.
        /// </summary>
        public SolicitacaoReembolsoDespesasAnexoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Busca SolicitacaoReembolsoDespesasAnexo por ID
        /// </summary>
        /// <param name="IDSolicitacaoReembolsoDespesasAnexo">IDSolicitacaoReembolsoDespesasAnexo</param>
        /// <returns>SolicitacaoReembolsoDespesasAnexo</returns>
        public SolicitacaoReembolsoDespesasAnexo Get(long IDSolicitacaoReembolsoDespesasAnexo)
        {
            // Generic primary-key lookup inherited from AbstractDAO; no SQL is written here.
            return GetGeneric(IDSolicitacaoReembolsoDespesasAnexo);
        }

        /// <summary>
        /// Busca lista de SolicitacaoReembolsoDespesasAnexo por IDSolicitacaoReembolsoDespesas.
        /// </summary>
        /// <param name="IDSolicitacaoReembolsoDespesas">IDSolicitacaoReembolsoDespesas</param>
        /// <returns>SolicitacaoReembolsoDespesasAnexo</returns>
        public List<SolicitacaoReembolsoDespesasAnexo> GetListAnexoByIDSolicitacaoReembolsoDespesa(long IDSolicitacaoReembolsoDespesas)
        {
            // Each call opens its own ISQLQuery, and the using block disposes it after the rows
            // are read.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Filters on the parent despesa key, so one call returns every attachment of that
                // despesa, in no fixed order. The column list uses the same SR alias as FROM.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("SR")} FROM SOLICITACAOREEMBOLSODESPESASANEXO SR
                            WHERE IDSOLICITACAOREEMBOLSODESPESAS = @IDSOLICITACAOREEMBOLSODESPESAS";
                // The key is bound as a parameter, and its name must match the @ placeholder in
                // the SQL text.
                oSQL.ParamByName["IDSOLICITACAOREEMBOLSODESPESAS"] = IDSolicitacaoReembolsoDespesas;
                return oSQL.Open<SolicitacaoReembolsoDespesasAnexo>();
            }
        }

        /// <summary>
        /// Busca lista de SolicitacaoReembolsoDespesasAnexo por IDSolicitacaoReembolsodespesas - ASYNC.
        /// </summary>
        /// <param name="IDSolicitacaoReembolsoDespesas">IDSolicitacaoReembolsoDespesas</param>
        /// <returns>SolicitacaoReembolsoDespesasAnexo</returns>
        public async Task<List<SolicitacaoReembolsoDespesasAnexo>> GetListAnexoByIDSolicitacaoReembolsoDespesaAsync(long IDSolicitacaoReembolsoDespesas)
        {
            // Awaiting inside the using keeps the ISQLQuery alive until OpenAsync completes.
            // Returning the task without awaiting would let the block dispose the query first.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Kept identical to the synchronous version so both return the same rows.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("SR")} FROM SOLICITACAOREEMBOLSODESPESASANEXO SR
                            WHERE IDSOLICITACAOREEMBOLSODESPESAS = @IDSOLICITACAOREEMBOLSODESPESAS";
                oSQL.ParamByName["IDSOLICITACAOREEMBOLSODESPESAS"] = IDSolicitacaoReembolsoDespesas;
                // The awaited list is returned as is.
                return await oSQL.OpenAsync<SolicitacaoReembolsoDespesasAnexo>();
            }
        }

        /// <summary>
        /// Salva SolicitacaoReembolsoDespesasAnexo
        /// </summary>
        /// <param name="SolicitacaoReembolsoDespesasAnexo"></param>
        public void Salvar(SolicitacaoReembolsoDespesasAnexo SolicitacaoReembolsoDespesasAnexo)
        {
            // Persistence is done entirely by the inherited SaveChanges; no validation happens
            // here.
            SaveChanges(SolicitacaoReembolsoDespesasAnexo);
        }

        /// <summary>
        /// Remover SolicitacaoReembolsoDespesasAnexo.
        /// </summary>
        /// <param name="IDSolicitacaoReembolsoDespesasAnexo">IDSolicitacaoReembolsoDespesasAnexo</param>
        public void Remover(long IDSolicitacaoReembolsoDespesasAnexo)
        {
            // Deletion by key goes through the inherited Remove, one attachment id per call.
            Remove(IDSolicitacaoReembolsoDespesasAnexo);
        }
    }
}
