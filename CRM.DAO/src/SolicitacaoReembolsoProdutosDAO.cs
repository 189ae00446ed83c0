/*
 * Reads, saves and removes the product rows of a reimbursement request through the AbstractDAO
 * base. Single-row reads, saves and removals are passed to GetGeneric, SaveChanges and Remove.
 * Lists by general-record id use SQL built here, in matching synchronous and asynchronous forms.
 * Each list method opens its own ISQLQuery on this DAO's TransactionDB and disposes it when the
 * method ends.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for the products listed on a reimbursement request's general record.
    /// </summary>
    public class SolicitacaoReembolsoProdutosDAO : AbstractDAO<SolicitacaoReembolsoProdutos>
    {
        public SolicitacaoReembolsoProdutosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { }

        public SolicitacaoReembolsoProdutos Get(long IDSolicitacaoReembolsoProdutos)
        {
            return GetGeneric(IDSolicitacaoReembolsoProdutos);
        }

        public List<SolicitacaoReembolsoProdutos> GetListProdutosByGeral(long IDSolicitacaoReembolsoGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The column list and FROM both use the SR alias. Change them together.
                oSQL.SQL = string.Format(@"SELECT {0} FROM SOLICITACAOREEMBOLSOPRODUTOS SR
                            WHERE IDSOLICITACAOREEMBOLSOGERAL = {1}", GetStringPersistableAttributes("SR"), IDSolicitacaoReembolsoGeral);
                // With no ORDER BY, rows come back in no fixed order. An id with no products gives
                // whatever Open returns for zero rows.
                return oSQL.Open<SolicitacaoReembolsoProdutos>();
            }
        }

        public async System.Threading.Tasks.Task<List<SolicitacaoReembolsoProdutos>> GetListProdutosByGeralAsync(long IDSolicitacaoReembolsoGeral)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Mirrors the synchronous query. Keep the two in step.
                oSQL.SQL = string.Format(@"SELECT {0} FROM SOLICITACAOREEMBOLSOPRODUTOS SR
                            WHERE IDSOLICITACAOREEMBOLSOGERAL = {1}", GetStringPersistableAttributes("SR"), IDSolicitacaoReembolsoGeral);
                // The await stays inside the using, so the query is disposed only after the rows
                // are read.
                return await oSQL.OpenAsync<SolicitacaoReembolsoProdutos>();
            }
        }

        public void Salvar(SolicitacaoReembolsoProdutos SolicitacaoReembolsoProdutos)
        {
            SaveChanges(SolicitacaoReembolsoProdutos);
        }

        /// <summary>
        /// Deletes by key alone, with no check that the row belongs to any general record.
        /// </summary>
        public void Remover(long IDSolicitacaoReembolsoProdutos)
        {
            Remove(IDSolicitacaoReembolsoProdutos);
        }
    }
}
