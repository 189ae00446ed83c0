/*
 * Reads MAPAAPLICACAO rows, either the whole table or the rows of one IDMAPASOLICITACAO. Private
 * Prepare methods set the SQL text and its parameter on a query object, so the sync and async
 * public methods run the same statement and differ only in calling Open or OpenAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class MapaAplicacaoDAO : AbstractDAO<MapaAplicacao>
    {
        public MapaAplicacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// There is no WHERE clause, so every row of the table is returned.
        /// </summary>
        private void PrepareGetLista(ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                            FROM MAPAAPLICACAO ";
        }
        public async Task<List<MapaAplicacao>> GetListaAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareGetLista(oSQL);
                return await oSQL.OpenAsync<MapaAplicacao>();
            }
        }

        /// <summary>
        /// The ID is bound as a parameter, not placed in the text. Both GetListaPorMapaSolicitacao
        /// variants depend on this method, so a change here affects both.
        /// </summary>
        private void PrepareGetListaPorMapaSolicitaca(ISQLQuery oSQL, long IDMapaSolicitacao)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                            FROM MAPAAPLICACAO
                           WHERE IDMAPASOLICITACAO = @IDMAPASOLICITACAO ";
            oSQL.ParamByName["IDMAPASOLICITACAO"] = IDMapaSolicitacao;
        }
        public List<MapaAplicacao> GetListaPorMapaSolicitacao(long IDMapaSolicitacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareGetListaPorMapaSolicitaca(oSQL, IDMapaSolicitacao);
                return oSQL.Open<MapaAplicacao>();
            }
        }

        /// <summary>
        /// Async twin of GetListaPorMapaSolicitacao, built on the same prepared statement.
        /// </summary>
        public async Task<List<MapaAplicacao>> GetListaPorMapaSolicitacaoAsync(long IDMapaSolicitacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareGetListaPorMapaSolicitaca(oSQL, IDMapaSolicitacao);
                return await oSQL.OpenAsync<MapaAplicacao>();
            }
        }
    }
}
