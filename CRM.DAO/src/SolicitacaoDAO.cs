/*
 * Gives data access for Solicitacao records: lookup, saving and removal go through AbstractDAO's
 * generic members. GetListEmAbertoPorParceiroAsync runs its own SQL to list a partner's requests
 * whose most recent status row is not status 3 or 4. Every query runs on a query object bound to
 * the DAO's TransactionDB.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;
using System;

namespace CRM.DAO.dao
{
    public class SolicitacaoDAO : AbstractDAO<Solicitacao>
    {
        public SolicitacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public Solicitacao Get(long IDSolicitacao)
        {
            return this.GetGeneric(IDSolicitacao);
        }

        public async Task<Solicitacao> GetAsync(long IDSolicitacao)
        {
            return await this.GetGenericAsync(IDSolicitacao);
        }

        /// <summary>
        /// Returns one row per request (plus the tie cases noted below) carrying only CODIGO,
        /// IDSOLICITACAO and the latest status DESCRICAO, so other Solicitacao properties are not
        /// read by this query.
        /// </summary>
        public async Task<List<Solicitacao>> GetListEmAbertoPorParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The CTE keeps, for each request, the status row with the greatest
                // DATAHORACADASTRO, and then drops it when its IDSTATUSSOLICITACAO is 3 or 4. That
                // row is the only candidate, so the whole request drops out. If two status rows
                // share the latest timestamp, both can survive, and DISTINCT merges them only when
                // their descriptions match.
                oSQL.SQL = @"WITH ULTIMO_STATUS_DA_SOLICITACAO AS (SELECT B.IDSOLICITACAO, 
                                                                           B.DESCRICAO, 
                                                                           B.DATAHORACADASTRO 
                                                                      FROM SOLICITACAOSTATUS B
                                                                     WHERE B.DATAHORACADASTRO = (SELECT MAX(A.DATAHORACADASTRO) 
                                                                                                   FROM SOLICITACAOSTATUS A 
                                                                                                  WHERE A.IDSOLICITACAO = B.IDSOLICITACAO)
                                                                       AND B.IDSTATUSSOLICITACAO NOT IN (3, 4))  



                                SELECT DISTINCT SOL.CODIGO,
                                    SOL.IDSOLICITACAO, 
				                    ST.DESCRICAO
                               FROM SOLICITACAO SOL
                            INNER JOIN ULTIMO_STATUS_DA_SOLICITACAO ST ON ST.IDSOLICITACAO = SOL.IDSOLICITACAO
                            WHERE IDPARCEIRO = @IDPARCEIRO;";
                // The partner id is bound as a parameter; the unqualified IDPARCEIRO in the WHERE
                // clause refers to the SOLICITACAO column.
                oSQL.ParamByName["IDPARCEIRO"] = (object)IDParceiro;

                return await oSQL.OpenAsync<Solicitacao>();
            }
        }

        public void Salvar(Solicitacao Solicitacao)
        {
            this.SaveChanges(Solicitacao);
        }

        public async Task SalvarAsync(Solicitacao Solicitacao)
        {
            await this.SaveChangesAsync(Solicitacao);
        }

        public void Remover(long IDSolicitacao)
        {
            this.Remove(IDSolicitacao);
        }
    }
}
