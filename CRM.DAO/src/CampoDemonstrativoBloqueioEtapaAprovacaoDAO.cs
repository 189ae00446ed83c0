/*
 * Reads approval rows for the block steps of a demonstrative field, using raw SQL built on queries
 * from Contexto.Util. Each query is created with the DAO's TransactionDB, filled with named
 * parameters, and disposed at the end of its using block. Lookups go by step, by the logged-in
 * user within a rule step, or to the newest justification and correction data for a field. Saving
 * and deleting come from AbstractDAO.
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
	/// Classe de acesso a dados para a entidade CampoDemonstrativoBloqueioEtapaAprovacao.
	/// </summary>
	/// <remarks>
	/// Essa é uma classe de acesso à dados (Data Access Object) simples, com os métodos de
	/// persistência e consulta básicas de uma entidade. Aqui não há regras de negócio,
	/// apenas os métodos básicos de acesso à dados.
	/// </remarks>
	public class CampoDemonstrativoBloqueioEtapaAprovacaoDAO : AbstractDAO<CampoDemonstrativoBloqueioEtapaAprovacao>
	{
        /// <summary>
        /// Both arguments are optional and are passed unchanged to AbstractDAO, which holds the
        /// TransactionDB each query here is created with.
        /// </summary>
        public CampoDemonstrativoBloqueioEtapaAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns all approvals of one block step, with every persistable column filled, in no set
        /// order.
        /// </summary>
        public async Task<List<CampoDemonstrativoBloqueioEtapaAprovacao>> GetListByCampoDemonstrativoBloqueioEtapaAsync(long IDCampoDemonstrativoBloqueioEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()} 
                                FROM CAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO
                               WHERE IDCAMPODEMONSTRATIVOBLOQUEIOETAPA = @IDCAMPODEMONSTRATIVOBLOQUEIOETAPA";

                oSQL.ParamByName["IDCAMPODEMONSTRATIVOBLOQUEIOETAPA"] = IDCampoDemonstrativoBloqueioEtapa;

                return await oSQL.OpenAsync<CampoDemonstrativoBloqueioEtapaAprovacao>();
            }
        }

        /// <summary>
        /// Finds the logged-in user's approval for a demonstrative field within a rule step, or the
        /// default value when there is none.
        /// </summary>
        public CampoDemonstrativoBloqueioEtapaAprovacao GetAprovacaoByCampoDemonstrativoRegraEtapaUsuarioLogado(long IDCampoDemonstrativo, long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list is given the CDBEA alias used in FROM. A step whose IDREGRAETAPA
                // is NULL matches any rule step passed in. The INNER JOINs keep only approvals
                // whose step has a CAMPODEMONSTRATIVO row and whose user has a USUARIO row.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CDBEA")} 
                                FROM CAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO CDBEA
                          LEFT JOIN CAMPODEMONSTRATIVOBLOQUEIOETAPA CDBE ON CDBE.IDCAMPODEMONSTRATIVOBLOQUEIOETAPA = CDBEA.IDCAMPODEMONSTRATIVOBLOQUEIOETAPA
                          INNER JOIN CAMPODEMONSTRATIVO CD ON CD.IDCAMPODEMONSTRATIVO = CDBE.IDCAMPODEMONSTRATIVO
                          INNER JOIN USUARIO U ON U.IDUSUARIO = CDBEA.IDUSUARIO
                               WHERE CDBE.IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO 
                                  AND (CDBE.IDREGRAETAPA = @IDREGRAETAPA OR CDBE.IDREGRAETAPA  IS NULL)
                                 AND U.IDUSUARIO = @IDUSUARIO";
                                 oSQL.ParamByName["IDCAMPODEMONSTRATIVO"] = IDCampoDemonstrativo;
                                 oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;
                                 // The user filter comes from Contexto.Instance rather than from a
                                 // parameter, so the same call gives different rows for different
                                 // logged-in users.
                                 oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                                         
                                         // When more than one approval matches, only the first row
                                         // the database returns is kept.
                                         return oSQL.OpenFirstOrDefault<CampoDemonstrativoBloqueioEtapaAprovacao>();
            }
        }

	    /// <summary>
	    /// Returns the newest approval by DATAHORA across all block steps of one demonstrative
	    /// field, or the default value when it has none.
	    /// </summary>
	    public async Task<CampoDemonstrativoBloqueioEtapaAprovacao> GetJustificativaCorrecao(long IDCampoDemonstrativo)
	    {
	    	using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
	    	{
	    		// Just five columns are read: the step and field IDs, the approval ID,
	    		// JUSTIFICATIVA and DADOSCORRECAO; the other properties of the returned entity
	    		// stay at their defaults.
	    		oSQL.SQL = @$"SELECT   CDBE.IDCAMPODEMONSTRATIVOBLOQUEIOETAPA,
                                       CDBE.IDCAMPODEMONSTRATIVO,
                                       CDBEA.IDCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO,
                                       CDBEA.JUSTIFICATIVA,
                                       CDBEA.DADOSCORRECAO
                                  FROM 
                                       CAMPODEMONSTRATIVOBLOQUEIOETAPA CDBE
                                  INNER JOIN 
                                       CAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO CDBEA ON CDBEA.IDCAMPODEMONSTRATIVOBLOQUEIOETAPA = CDBE.IDCAMPODEMONSTRATIVOBLOQUEIOETAPA
                                  WHERE IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO
                                  ORDER BY CDBEA.DATAHORA DESC LIMIT 1";
                                    
	    		oSQL.ParamByName["IDCampoDemonstrativo"] = IDCampoDemonstrativo;
	    		
	    		return await oSQL.OpenFirstOrDefaultAsync<CampoDemonstrativoBloqueioEtapaAprovacao>();
	    	}
	    }
        /// <summary>
        /// Same query as GetJustificativaCorrecao, returned as a list instead of a single entity.
        /// </summary>
        public async Task<List<CampoDemonstrativoBloqueioEtapaAprovacao>> GetListJustificativaCorrecao(long IDCampoDemonstrativo)
	    {
	    	using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
	    	{
	    		oSQL.SQL = @$"SELECT   CDBE.IDCAMPODEMONSTRATIVOBLOQUEIOETAPA,
                                       CDBE.IDCAMPODEMONSTRATIVO,
                                       CDBEA.IDCAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO,
                                       CDBEA.JUSTIFICATIVA,
                                       CDBEA.DADOSCORRECAO
                                  FROM 
                                       CAMPODEMONSTRATIVOBLOQUEIOETAPA CDBE
                                  INNER JOIN 
                                       CAMPODEMONSTRATIVOBLOQUEIOETAPAAPROVACAO CDBEA ON CDBEA.IDCAMPODEMONSTRATIVOBLOQUEIOETAPA = CDBE.IDCAMPODEMONSTRATIVOBLOQUEIOETAPA
                                  WHERE IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO
                                  ORDER BY CDBEA.DATAHORA DESC LIMIT 1";
                                    
	    		oSQL.ParamByName["IDCampoDemonstrativo"] = IDCampoDemonstrativo;
	    		
	    		// With LIMIT 1 in the SQL, the list is either empty or holds only the newest
	    		// approval.
	    		return await oSQL.OpenAsync<CampoDemonstrativoBloqueioEtapaAprovacao>();
	    	}
	    }
    }
}
