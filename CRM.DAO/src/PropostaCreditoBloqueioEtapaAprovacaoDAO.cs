/*
 * Looks up the approval records of a credit proposal's blocking stage. Both queries run on a new
 * ISQLQuery bound to the DAO's TransactionDB and bind their ids as named parameters. One returns
 * all of a stage's approvals asynchronously. The other returns at most one approval, the one made
 * by the current user.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PropostaCreditoBloqueioEtapaAprovacaoDAO : AbstractDAO<PropostaCreditoBloqueioEtapaAprovacao>
    {
        public PropostaCreditoBloqueioEtapaAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Reads every persistable column of each approval row linked to the given stage id.
        /// </summary>
        public async Task<List<PropostaCreditoBloqueioEtapaAprovacao>> GetListByPropostaCreditoBloqueioEtapaAsync(long IDPropostaCreditoBloqueioEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @" 
                                FROM PROPOSTACREDITOBLOQUEIOETAPAAPROVACAO
                               WHERE IDPROPOSTACREDITOBLOQUEIOETAPA = @IDPROPOSTACREDITOBLOQUEIOETAPA";
                oSQL.ParamByName["IDPROPOSTACREDITOBLOQUEIOETAPA"] = IDPropostaCreditoBloqueioEtapa;

                return await oSQL.OpenAsync<PropostaCreditoBloqueioEtapaAprovacao>();
            }
        }

        /// <summary>
        /// The user is not a parameter: the id comes from Contexto.Instance.IDUsuario, so the
        /// result depends on who is logged in. The inner joins keep an approval only when its
        /// stage, proposal and user rows exist. The stage must belong to the given proposal and
        /// rule stage. GetStringPersistableAttributes receives the approval table's alias, CDBEA,
        /// used in the FROM clause.
        /// </summary>
        public PropostaCreditoBloqueioEtapaAprovacao GetAprovacaoByPropostaCreditoRegraEtapaUsuarioLogado(long IDPropostaCredito, long IDRegraEtapa, long IDPropostaCreditoBloqueioEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("CDBEA") + @" 
                                FROM PROPOSTACREDITOBLOQUEIOETAPAAPROVACAO CDBEA
                          INNER JOIN PROPOSTACREDITOBLOQUEIOETAPA CDBE ON CDBE.IDPROPOSTACREDITOBLOQUEIOETAPA = CDBEA.IDPROPOSTACREDITOBLOQUEIOETAPA
                          INNER JOIN PROPOSTACREDITO CD ON CD.IDPROPOSTACREDITO = CDBE.IDPROPOSTACREDITO
                          INNER JOIN USUARIO U ON U.IDUSUARIO = CDBEA.IDUSUARIO
                               WHERE CDBE.IDPROPOSTACREDITO = @IDPROPOSTACREDITO 
                                 AND CDBE.IDREGRAETAPA = @IDREGRAETAPA
                                 AND U.IDUSUARIO = @IDUSUARIO
                                 AND CDBEA.IDPROPOSTACREDITOBLOQUEIOETAPA = @IDPROPOSTACREDITOBLOQUEIOETAPA";

                oSQL.ParamByName["IDPROPOSTACREDITO"] = IDPropostaCredito;
                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;
                oSQL.ParamByName["IDPROPOSTACREDITOBLOQUEIOETAPA"] = IDPropostaCreditoBloqueioEtapa;
                oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;

                return oSQL.OpenFirstOrDefault<PropostaCreditoBloqueioEtapaAprovacao>();
            }
        }
    }
}
