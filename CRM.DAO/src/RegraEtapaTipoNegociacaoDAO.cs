/*
 * Reads and writes REGRAETAPATIPONEGOCIACAO rows, linking a rule step to a negotiation type, over
 * AbstractDAO. Get, Salvar and Excluir are handed to base-class helpers. The two list methods run
 * the same SQL filtered by IDREGRAETAPA, one blocking through Open and one awaiting OpenAsync.
 * Each opens a disposable ISQLQuery bound to the constructor's TransactionDB.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class RegraEtapaTipoNegociacaoDAO : AbstractDAO<RegraEtapaTipoNegociacao>
    {
        public RegraEtapaTipoNegociacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
				: base(TransactionDB, Controller)
        {
		}

		public RegraEtapaTipoNegociacao Get(long IDRegraEtapaTipoNegociacao)
		{
			return this.GetGeneric(IDRegraEtapaTipoNegociacao);
		}

		public void Salvar(RegraEtapaTipoNegociacao RegraEtapaTipoNegociacao)
		{
			this.SaveChanges(RegraEtapaTipoNegociacao);
		}

		public void Excluir(long IDRegraEtapaTipoNegociacao)
		{
			this.Remove(IDRegraEtapaTipoNegociacao);
		}

        /// <summary>
        /// Returns every link row for the given step. The alias TN passed to
        /// GetStringPersistableAttributes must match the alias in FROM.
        /// </summary>
        public List<RegraEtapaTipoNegociacao> GetListRegraEtapaTipoDeNegociacao(long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("TN") + @"
                               FROM REGRAETAPATIPONEGOCIACAO TN
                               WHERE TN.IDREGRAETAPA = @IDREGRAETAPA";
                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;

                return oSQL.Open<RegraEtapaTipoNegociacao>();
            }
        }

        /// <summary>
        /// Async form of the query above. The await sits inside the using block, so the query is
        /// disposed only after the rows are read.
        /// </summary>
        public async Task<List<RegraEtapaTipoNegociacao>> GetListRegraEtapaTipoDeNegociacaoAsync(long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = "SELECT " + GetStringPersistableAttributes("TN") + @"
                               FROM REGRAETAPATIPONEGOCIACAO TN
                               WHERE TN.IDREGRAETAPA = @IDREGRAETAPA";
                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;

                return await oSQL.OpenAsync<RegraEtapaTipoNegociacao>();
            }
        }
	}
}
