/*
 * Reads approval records attached to the blocking steps of an applied machine evaluation. Each
 * method opens its own query object on the DAO's TransactionDB and returns mapped entities. One
 * query filters approvals by a single step. Another looks up the current context user's approval
 * for an evaluation and rule step. Two more fetch the most recent approval's justification and
 * correction data by joining back through the step table. No state is shared between calls beyond
 * the transaction and controller handed to the base class.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoDAO : AbstractDAO<AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacao>
    {
        public AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacaoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Binds the step key as a parameter rather than writing it into the SQL text, and maps
        /// every persistable column of the approval table into each returned entity.
        /// </summary>
        public async Task<List<AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacao>> GetListByAvaliacaoMaquinaAplicadaBloqueioEtapaAsync(long IDAvaliacaoMaquinaAplicadaBloqueioEtapa)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @$"SELECT {GetStringPersistableAttributes()} 
                                FROM AVALIACAOMAQUINAAPLICADABLOQUEIOETAPAAPROVACAO
                               WHERE IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA = @IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA";

                oSQL.ParamByName["IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA"] = IDAvaliacaoMaquinaAplicadaBloqueioEtapa;

                return await oSQL.OpenAsync<AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacao>(false);
            }
        }

        /// <summary>
        /// Finds the approval recorded by the user in Contexto.Instance.IDUsuario for a step of the
        /// given evaluation. Because the WHERE clause tests CDBE columns, approvals with no
        /// matching step row are excluded even though the join is a LEFT JOIN. A step with a NULL
        /// IDREGRAETAPA matches any IDRegraEtapa, so for rule 5 both a rule-5 step and a rule-less
        /// step qualify. With no ORDER BY, the database decides which of several matches comes
        /// first.
        /// </summary>
        public AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacao GetAprovacaoByAvaliacaoMaquinaAplicadaRegraEtapaUsuarioLogado(long IDAvaliacaoMaquinaAplicada, long IDRegraEtapa)
        {
            using(interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @$"SELECT {GetStringPersistableAttributes("CDBEA")} 
                                FROM AVALIACAOMAQUINAAPLICADABLOQUEIOETAPAAPROVACAO CDBEA
                          LEFT JOIN AVALIACAOMAQUINAAPLICADABLOQUEIOETAPA CDBE ON CDBE.IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA = CDBEA.IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA
                          INNER JOIN AVALIACAOMAQUINAAPLICADA QGA ON QGA.IDAVALIACAOMAQUINAAPLICADA = CDBE.IDAVALIACAOMAQUINAAPLICADA
                          INNER JOIN USUARIO U ON U.IDUSUARIO = CDBEA.IDUSUARIO
                               WHERE CDBE.IDAVALIACAOMAQUINAAPLICADA = @IDAVALIACAOMAQUINAAPLICADA 
                                  AND (CDBE.IDREGRAETAPA = @IDREGRAETAPA OR CDBE.IDREGRAETAPA  IS NULL)
                                 AND U.IDUSUARIO = @IDUSUARIO";

                oSQL.ParamByName["IDAVALIACAOMAQUINAAPLICADA"] = IDAvaliacaoMaquinaAplicada;
                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return oSQL.OpenFirstOrDefault<AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacao>();
            }          
        }

        /// <summary>
        /// Returns the approval with the latest DATAHORA across all steps of the evaluation,
        /// through ORDER BY DESC and LIMIT 1. Only the two step keys, the approval key,
        /// JUSTIFICATIVA and DADOSCORRECAO are selected, so other properties of the result are not
        /// filled by this query.
        /// </summary>
        public async Task<AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacao> GetJustificativaCorrecao(long IDAvaliacaoMaquinaAplicada) 
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @$"SELECT   CDBE.IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA,
                                       CDBE.IDAVALIACAOMAQUINAAPLICADA,
                                       CDBEA.IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPAAPROVACAO,
                                       CDBEA.JUSTIFICATIVA,
                                       CDBEA.DADOSCORRECAO
                                  FROM 
                                       AVALIACAOMAQUINAAPLICADABLOQUEIOETAPA CDBE
                                  INNER JOIN 
                                       AVALIACAOMAQUINAAPLICADABLOQUEIOETAPAAPROVACAO CDBEA ON CDBEA.IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA = CDBE.IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA
                                  WHERE IDAVALIACAOMAQUINAAPLICADA = @IDAVALIACAOMAQUINAAPLICADA
                                  ORDER BY CDBEA.DATAHORA DESC LIMIT 1";

                oSQL.ParamByName["IDAVALIACAOMAQUINAAPLICADA"] = IDAvaliacaoMaquinaAplicada;

                return await oSQL.OpenFirstOrDefaultAsync<AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacao>(false);
            }
        }

        /// <summary>
        /// Runs the same SQL as GetJustificativaCorrecao, LIMIT 1 included, so the returned list
        /// holds at most one approval: the latest by DATAHORA, with the same five columns filled.
        /// </summary>
        public async Task<List<AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacao>> GetListJustificativaCorrecao(long IDAvaliacaoMaquinaAplicada)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @$"SELECT   CDBE.IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA,
                                       CDBE.IDAVALIACAOMAQUINAAPLICADA,
                                       CDBEA.IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPAAPROVACAO,
                                       CDBEA.JUSTIFICATIVA,
                                       CDBEA.DADOSCORRECAO
                                  FROM 
                                       AVALIACAOMAQUINAAPLICADABLOQUEIOETAPA CDBE
                                  INNER JOIN 
                                       AVALIACAOMAQUINAAPLICADABLOQUEIOETAPAAPROVACAO CDBEA ON CDBEA.IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA = CDBE.IDAVALIACAOMAQUINAAPLICADABLOQUEIOETAPA
                                  WHERE IDAVALIACAOMAQUINAAPLICADA = @IDAVALIACAOMAQUINAAPLICADA
                                  ORDER BY CDBEA.DATAHORA DESC LIMIT 1";

                oSQL.ParamByName["IDAVALIACAOMAQUINAAPLICADA"] = IDAvaliacaoMaquinaAplicada;

                return await oSQL.OpenAsync<AvaliacaoMaquinaAplicadaBloqueioEtapaAprovacao>(false);
            }
        }
    }
}
