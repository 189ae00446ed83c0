/*
 * Loads the approval picture of one credit proposal: each blocking stage on it, crossed with the
 * active users of the process roles tied to that stage's rule, plus any approval each of those
 * users recorded. A single parameterised query is built, bound to the proposal id and opened, and
 * the rows come back as a list of containers.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    public class ContainerBuscaPropostaCreditoInformacoesAprovacaoDAO : AbstractDAO<ContainerBuscaPropostaCreditoInformacoesAprovacao>
    {

        /// <summary>
        /// Only the transaction and controller reach the base class.
        /// </summary>
        public ContainerBuscaPropostaCreditoInformacoesAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Returns one row per distinct combination of blocking stage, stage reason and active role
        /// user. Approval columns are null where that user has not yet acted on the stage.
        /// </summary>
        public List<ContainerBuscaPropostaCreditoInformacoesAprovacao> CarregaDadosInformacaoAprovacao(long IDPropostaCredito)
        {
            // The using block disposes the query object once the result has been returned.
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The approval join also requires BEA.IDUSUARIO to equal the role user, so an
                // approval is reported only against the user who gave it. COALESCE(PPU.ATIVO,0) =
                // 1 drops stages with no active role user at all. The date test hides users added
                // to the role after the stage was registered: a stage from 10 March and a user
                // added on 15 March gives no row. A null stage date falls back to the user's date
                // and passes.
                SQL.SQL = @"SELECT DISTINCT BE.IDPROPOSTACREDITOBLOQUEIOETAPA,
	                                   BE.IDPROPOSTACREDITO,
	                                   BE.IDREGRAETAPA,
									   RE.COMOAPROVAETAPA,
	                                   BE.IDUSUARIO,
	                                   BE.DATAHORACADASTRO,
	                                   BE.SITUACAO,
	                                   BEM.IDPROPOSTACREDITOBLOQUEIOETAPAMOTIVO,
	                                   BEA.IDPROPOSTACREDITOBLOQUEIOETAPAAPROVACAO,
	                                   BEA.IDUSUARIO AS IDUSUARIOETAPAAPROVACAO,
	                                   U.NOME AS USUARIOETAPAAPROVACAO,
	                                   BEA.DATAHORACADASTRO AS DATAHORAETAPAAPROVACAO,
	                                   BEA.SITUACAO AS SITUACAOETAPAAPROVACAO,
	                                   BEA.JUSTIFICATIVA,
	                                   BEA.DADOSCORRECAO,
                                       PA.DESCRICAO AS DESCRICAOPAPEL,
									   PA.IDPAPELPROCESSO,
									   RE.DESCRICAO AS DESCRICAOETAPA,
                                       PC.SITUACAO AS SITUACAOPROPOSTACREDITO,
                                       UPPU.IDUSUARIO AS IDUSUARIOPAPELPROCESSO,
                                       UPPU.NOME AS USUARIOPAPELPROCESSO,
									   BEM.MOTIVO AS MOTIVOPROPOSTA
	                              FROM PROPOSTACREDITOBLOQUEIOETAPA BE
	                              INNER JOIN PROPOSTACREDITO PC ON PC.IDPROPOSTACREDITO = BE.IDPROPOSTACREDITO
	                              LEFT JOIN REGRAETAPA RE ON RE.IDREGRAETAPA = BE.IDREGRAETAPA
	                              LEFT JOIN PROPOSTACREDITOBLOQUEIOETAPAMOTIVO BEM ON BEM.IDPROPOSTACREDITOBLOQUEIOETAPA = BE.IDPROPOSTACREDITOBLOQUEIOETAPA
	                              LEFT JOIN REGRAETAPAPAPELPROCESSO REPA ON REPA.IDREGRAETAPA = BE.IDREGRAETAPA
	                              LEFT JOIN PAPELPROCESSO PA ON PA.IDPAPELPROCESSO = REPA.IDPAPELPROCESSO
	                              LEFT JOIN PAPELPROCESSOUSUARIO PPU ON PPU.IDPAPELPROCESSO = PA.IDPAPELPROCESSO
	                              LEFT JOIN USUARIO UPPU ON UPPU.IDUSUARIO = PPU.IDUSUARIO
                                  LEFT JOIN PROPOSTACREDITOBLOQUEIOETAPAAPROVACAO BEA ON BEA.IDPROPOSTACREDITOBLOQUEIOETAPA = BE.IDPROPOSTACREDITOBLOQUEIOETAPA AND BEA.IDUSUARIO = UPPU.IDUSUARIO
	                              LEFT JOIN USUARIO U ON U.IDUSUARIO = BEA.IDUSUARIO

                                  WHERE COALESCE(BE.DATAHORACADASTRO,COALESCE(PPU.DATAHORACADASTRO, DATE('2020-01-01'))) >= COALESCE(PPU.DATAHORACADASTRO, DATE('2020-01-01'))
	                              AND BE.IDPROPOSTACREDITO = @IDPROPOSTACREDITO 
                                  AND COALESCE(PPU.ATIVO,0) = 1
                                  ORDER BY BEA.DATAHORACADASTRO";

                // Binds the proposal id as a parameter rather than writing it into the SQL text.
                SQL.ParamByName["IDPROPOSTACREDITO"] = IDPropostaCredito;
                return SQL.Open<ContainerBuscaPropostaCreditoInformacoesAprovacao>();

            }
        }
    }
}
