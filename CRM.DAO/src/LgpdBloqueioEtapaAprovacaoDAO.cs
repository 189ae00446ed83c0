/*
 * Looks up approval records of LGPD block steps. One method lists every approval of a block step
 * by its id. The other two find the approval recorded by the user whose id Contexto.Instance
 * holds, for a SolicitacaoDireitoEsquecimento request and rule step, and return the first match or
 * the default. The two user-bound lookups differ in their filter: one also accepts steps with a
 * NULL rule step and sets no order, and the other needs the exact rule step and picks the newest
 * row by DATAHORA.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class LgpdBloqueioEtapaAprovacaoDAO : AbstractDAO<LgpdBloqueioEtapaAprovacao>
    {
        public LgpdBloqueioEtapaAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<List<LgpdBloqueioEtapaAprovacao>> GetListByLgpdBloqueioEtapaAsync(long IDLgpdBloqueioEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Filters only on the block-step id, so all approvals of that step come back, in
                // no set order.
                oSQL.SQL = $@"SELECT
                                    {GetStringPersistableAttributes()} 
                                FROM 
                                    LGPDBLOQUEIOETAPAAPROVACAO
                                WHERE
                                    IDLGPDBLOQUEIOETAPA = @IDLGPDBLOQUEIOETAPA";
                oSQL.ParamByName["IDLGPDBLOQUEIOETAPA"] = IDLgpdBloqueioEtapa;

                return await oSQL.OpenAsync<LgpdBloqueioEtapaAprovacao>();
            }
        }

        public LgpdBloqueioEtapaAprovacao GetAprovacaoBySolicitacaoDireitoEsquecimentoRegraEtapaUsuarioLogado(long IDSolicitacaoDireitoEsquecimento, long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Matches the request through the step row and accepts a step whose IDREGRAETAPA
                // equals the argument or is NULL. With no ORDER BY, the database decides which of
                // several matches OpenFirstOrDefault returns.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("CDBEA")} 
                                FROM LGPDBLOQUEIOETAPAAPROVACAO CDBEA
                          LEFT JOIN LGPDBLOQUEIOETAPA CDBE ON CDBE.IDLGPDBLOQUEIOETAPA = CDBEA.IDLGPDBLOQUEIOETAPA
                          INNER JOIN SOLICITACAODIREITOESQUECIMENTO CD ON CD.IDSOLICITACAODIREITOESQUECIMENTO = CDBE.IDSOLICITACAODIREITOESQUECIMENTO
                          INNER JOIN USUARIO U ON U.IDUSUARIO = CDBEA.IDUSUARIO
                               WHERE CDBE.IDSOLICITACAODIREITOESQUECIMENTO = @IDSOLICITACAODIREITOESQUECIMENTO 
                                  AND (CDBE.IDREGRAETAPA = @IDREGRAETAPA OR CDBE.IDREGRAETAPA  IS NULL)
                                 AND U.IDUSUARIO = @IDUSUARIO";

                oSQL.ParamByName["IDSOLICITACAODIREITOESQUECIMENTO"] = IDSolicitacaoDireitoEsquecimento;
                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;
                // Ties the match to the current user in Contexto.Instance, so the same arguments
                // can give different rows for different users.
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return oSQL.OpenFirstOrDefault<LgpdBloqueioEtapaAprovacao>();
            }
        }

        public LgpdBloqueioEtapaAprovacao GetAprovacaoByIDLgpdBloqueioEtapaUsuarioLogado(long IDSolicitacaoDireitoEsquecimento, long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Here the step must carry exactly IDRegraEtapa. ORDER BY DATAHORA DESC makes
                // OpenFirstOrDefault return this user's latest approval: with approvals at 09:00
                // and 10:30, the 10:30 one is returned.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("PVBEA")} 
                            FROM LGPDBLOQUEIOETAPAAPROVACAO PVBEA
                      INNER JOIN LGPDBLOQUEIOETAPA PVBE ON PVBE.IDLGPDBLOQUEIOETAPA = PVBEA.IDLGPDBLOQUEIOETAPA
                      INNER JOIN SOLICITACAODIREITOESQUECIMENTO SDE ON SDE.IDSOLICITACAODIREITOESQUECIMENTO = PVBE.IDSOLICITACAODIREITOESQUECIMENTO
                      INNER JOIN USUARIO U ON U.IDUSUARIO = PVBEA.IDUSUARIO
                           WHERE SDE.IDSOLICITACAODIREITOESQUECIMENTO = @IDSOLICITACAODIREITOESQUECIMENTO 
                             AND PVBE.IDREGRAETAPA = @IDREGRAETAPA
                             AND U.IDUSUARIO = @IDUSUARIO ORDER BY PVBEA.DATAHORA DESC";

                oSQL.ParamByName["IDSOLICITACAODIREITOESQUECIMENTO"] = IDSolicitacaoDireitoEsquecimento;
                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return oSQL.OpenFirstOrDefault<LgpdBloqueioEtapaAprovacao>();
            }
        }
    }
}
