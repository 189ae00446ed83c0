/*
 * Reads approval rows for the closing-authorization block steps of a demonstrative field, using
 * raw SQL built on queries from Contexto.Util. Each query is created with the DAO's TransactionDB,
 * filled with named parameters, and disposed when its using block ends. Lookups go by step, by the
 * logged-in user within a rule step, or to the newest justification and correction data. Saving
 * and deleting come from AbstractDAO; no method here writes.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	/// <summary>
	/// Classe de acesso a dados para a entidade CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacao.
	/// </summary>
	/// <remarks>
	/// Essa é uma classe de acesso à dados (Data Access Object) simples, com os métodos de
	/// persistência e consulta básicas de uma entidade. Aqui não há regras de negócio,
	/// apenas os métodos básicos de acesso à dados.
	/// </remarks>
	public class CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacaoDAO : AbstractDAO<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacao>
	{
        /// <summary>
        /// Both arguments are optional and go straight to AbstractDAO; the TransactionDB kept there
        /// is the one every query below is created with.
        /// </summary>
        public CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns every approval of one block step, in no set order, with all persistable columns
        /// filled.
        /// </summary>
        public async Task<List<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacao>> GetListByCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAsync(long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAAPROVACAO
                               WHERE IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA = @IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA";

                oSQL.ParamByName["IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA"] = IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa;

                return await oSQL.OpenAsync<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacao>();
            }
        }
        /// <summary>
        /// Finds the logged-in user's approval for a closing authorization within a rule step, or
        /// the default value when there is none.
        /// </summary>
        public CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacao GetAprovacaoByCampoDemonstrativoAutorizacaoFechamentoRegraEtapaUsuarioLogado(long IDCampoDemonstrativoAutorizacaoFechamento ,long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list is given the CDBEA alias used in FROM. A step with a NULL
                // IDREGRAETAPA matches any rule step passed in. The INNER JOINs drop approvals
                // whose step has no parent authorization row or whose user has no USUARIO row.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CDBEA")} 
                                FROM CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAAPROVACAO CDBEA
                          LEFT JOIN CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA CDBE ON CDBE.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA = CDBEA.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA
                          INNER JOIN CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO QGA ON QGA.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO = CDBE.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO
                          INNER JOIN USUARIO U ON U.IDUSUARIO = CDBEA.IDUSUARIO
                               WHERE CDBE.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO = @IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO 
                                  AND (CDBE.IDREGRAETAPA = @IDREGRAETAPA OR CDBE.IDREGRAETAPA  IS NULL)
                                 AND U.IDUSUARIO = @IDUSUARIO";
                                 oSQL.ParamByName["IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO"] = IDCampoDemonstrativoAutorizacaoFechamento;
                                 oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;
                                 // The user is never a parameter of the method; it always comes
                                 // from Contexto.Instance, so results depend on who is logged in.
                                 oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                                         
                                         // If several approvals match, for example one for the
                                         // given rule step and one for a step with no rule, only
                                         // the first row the database returns is kept.
                                         return oSQL.OpenFirstOrDefault<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacao>();
            }
        }
        /// <summary>
        /// Returns the most recent approval, by DATAHORA, across all block steps of one closing
        /// authorization, or the default value when none exists.
        /// </summary>
        public async Task<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacao> GetJustificativaCorrecao(long IDCampoDemonstrativoAutorizacaoFechamento)
	    {
	    	using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
	    	{
	    		// Only five columns are selected, so the returned entity carries just the step and
	    		// authorization IDs, its own ID, JUSTIFICATIVA and DADOSCORRECAO; every other
	    		// property keeps its default.
	    		oSQL.SQL = @$"SELECT   CDBE.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA,
                                       CDBE.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO,
                                       CDBEA.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAAPROVACAO,
                                       CDBEA.JUSTIFICATIVA,
                                       CDBEA.DADOSCORRECAO
                                  FROM 
                                       CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA CDBE
                                  INNER JOIN 
                                       CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAAPROVACAO CDBEA ON CDBEA.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA = CDBE.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA
                                  WHERE IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO = @IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO
                                  ORDER BY CDBEA.DATAHORA DESC LIMIT 1";
                                    
	    		oSQL.ParamByName["IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO"] = IDCampoDemonstrativoAutorizacaoFechamento;
	    		
	    		return await oSQL.OpenFirstOrDefaultAsync<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacao>();
	    	}
	    }
        /// <summary>
        /// Runs the same query as GetJustificativaCorrecao but returns the rows as a list.
        /// </summary>
        public async Task<List<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacao>> GetListJustificativaCorrecao(long IDCampoDemonstrativoAutorizacaoFechamento)
	    {
	    	using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
	    	{
	    		oSQL.SQL = @$"SELECT   CDBE.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA,
                                       CDBE.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO,
                                       CDBEA.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAAPROVACAO,
                                       CDBEA.JUSTIFICATIVA,
                                       CDBEA.DADOSCORRECAO
                                  FROM 
                                       CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA CDBE
                                  INNER JOIN 
                                       CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAAPROVACAO CDBEA ON CDBEA.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA = CDBE.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA
                                  WHERE IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO = @IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO
                                  ORDER BY CDBEA.DATAHORA DESC LIMIT 1";
                                    
	    		oSQL.ParamByName["IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO"] = IDCampoDemonstrativoAutorizacaoFechamento;
	    		
	    		// Because the SQL ends in LIMIT 1, the list holds at most one item, the newest
	    		// approval, and is empty when there is none.
	    		return await oSQL.OpenAsync<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAprovacao>();
	    	}
	    }
    }
}
