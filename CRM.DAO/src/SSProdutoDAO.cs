/*
 * Reads SSPRODUTO rows into SSProduto objects, either one row by its IDSSPRODUTO key or all rows
 * that belong to one IDSSSOLICITACAO. Each lookup has a blocking and an awaitable form. Every
 * method opens its own query object from Contexto.Util over the shared TransactionDB and fills the
 * SELECT with the column list from GetStringPersistableAttributes. The using block then disposes
 * the query once the rows are read. The key goes into the SQL text through string.Format rather
 * than as a bound parameter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class SSProdutoDAO : AbstractDAO<SSProduto>
    {
        public SSProdutoDAO(ITransactionDB TransactionDB=null, DralaTraController Controller=null) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// The key is formatted straight into the WHERE clause, so an id of 15 yields WHERE
        /// IDSSPRODUTO = 15.
        /// </summary>
        public SSProduto Get(long IDSSProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = string.Format(
                    @"SELECT {0}
                                FROM SSPRODUTO
                                WHERE IDSSPRODUTO = {1}", this.GetStringPersistableAttributes(), IDSSProduto);

                return oSQL.OpenFirstOrDefault<SSProduto>();
            }
        }

        public async Task<SSProduto> GetAsync(long IDSSProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = string.Format(
                    @"SELECT {0}
                                FROM SSPRODUTO
                                WHERE IDSSPRODUTO = {1}", this.GetStringPersistableAttributes(), IDSSProduto);

                // Awaiting inside the using block keeps the query undisposed until the read has
                // finished.
                return await oSQL.OpenFirstOrDefaultAsync<SSProduto>();
            }
        }

        public List<SSProduto> GetListBySSSolicitacao(long IDSSSolicitacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = string.Format(
                    @"SELECT {0} FROM SSPRODUTO WHERE IDSSSOLICITACAO = {1}", this.GetStringPersistableAttributes(), IDSSSolicitacao);

                // Uses the same SQL text as GetListBySSSolicitacaoAsync, so keep the two strings
                // in step when changing either one.
                return oSQL.Open<SSProduto>();
            }
        }

        public async Task<List<SSProduto>> GetListBySSSolicitacaoAsync(long IDSSSolicitacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = string.Format(
                    @"SELECT {0} FROM SSPRODUTO WHERE IDSSSOLICITACAO = {1}", this.GetStringPersistableAttributes(), IDSSSolicitacao);

                return await oSQL.OpenAsync<SSProduto>();
            }
        }


    }
}
