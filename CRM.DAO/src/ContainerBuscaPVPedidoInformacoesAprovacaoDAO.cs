/*
 * Loads the approval view of one sales order's blocking steps. Each row joins a block step with
 * its rule step, the process roles tied to that step, the active users holding those roles in the
 * order's branch, and any approval such a user recorded. The one query method builds its SQL on a
 * query object bound to the DAO's transaction and may add a branch filter. It returns the rows as
 * container objects.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// <para>DAO com interface personalizada (sem regras de negócio, queries do 'Contexto.*' e métodos padrões do Confluent)</para>
    /// <para>ATENÇÃO: Não é obrigatório possuir apenas o <see cref="AbstractDAO{T}.TransactionDB"/> e o <see cref="DralaTraController"/>, mas garanta que será utilizado o construtor correspondente ao seu CONTEXTO</para>
    /// </summary>
    public class ContainerBuscaPVPedidoInformacoesAprovacaoDAO : AbstractDAO<ContainerBuscaPVPedidoInformacoesAprovacao>
    {
        /// <summary>
        /// Forwards the transaction and controller to the base DAO, whose TransactionDB is later
        /// used to create the query.
        /// </summary>
        public ContainerBuscaPVPedidoInformacoesAprovacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) 
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns one row per distinct mix of block step, motive, eligible role user and that
        /// user's approval. A step seen by two active role users can therefore give two or more
        /// rows, and an order with no matching block steps gives an empty list.
        /// </summary>
        public List<ContainerBuscaPVPedidoInformacoesAprovacao> CarregaDadosInformacaoAprovacao(long IDPVPedido, long? IDFilial)
        {
            // Stays empty when no branch is given, so the concatenation in the query then adds
            // nothing to the WHERE clause.
            string FilialParaFiltro = string.Empty;
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                if(IDFilial != null)
                {
                    // PPU is already joined on the order's branch, so this keeps only rows whose
                    // order belongs to IDFilial; the value is bound as a parameter, not written
                    // into the text.
                    FilialParaFiltro = " AND PPU.IDFILIAL = @IDFILIAL";
                    oSQL.ParamByName["IDFILIAL"] = IDFilial;
                }
                // Approvals (BEA) are joined only for the user reached through the role, so an
                // approval by anyone outside the role's active users does not show.
                // COALESCE(PPU.ATIVO,0) = 1 drops rows where no role user matched, which turns the
                // role-user LEFT JOINs into a filter. The date test keeps a step only if it was
                // created at or after the user joined the role. When BE.DATAHORA is null both
                // sides fall back to the same value and the row passes.
                oSQL.SQL= @"SELECT DISTINCT BE.IDPVPEDIDOBLOQUEIOETAPA,
	                                   BE.IDPVPEDIDO,
	                                   BE.IDREGRAETAPA,
									   RE.COMOAPROVAETAPA,
	                                   BE.IDUSUARIO,
	                                   BE.DATAHORA,
	                                   BE.SITUACAO,
	                                   BEM.IDPVPEDIDOBLOQUEIOETAPAMOTIVO,
	                                   BEA.IDPVPEDIDOBLOQUEIOETAPAAPROVACAO,
	                                   BEA.IDUSUARIO AS IDUSUARIOETAPAAPROVACAO,
	                                   U.NOME AS USUARIOETAPAAPROVACAO,
	                                   BEA.DATAHORA AS DATAHORAETAPAAPROVACAO,
	                                   BEA.SITUACAO AS SITUACAOETAPAAPROVACAO,
	                                   BEA.JUSTIFICATIVA,
	                                   BEA.DADOSCORRECAO,
	                                   IBE.MOTIVO,
                                       PA.DESCRICAO AS DESCRICAOPAPEL,
									   PA.IDPAPELPROCESSO,
									   RE.DESCRICAO AS DESCRICAOETAPA,
                                       PE.SITUACAO AS SITUACAOPEDIDO,
                                       UPPU.IDUSUARIO AS IDUSUARIOPAPELPROCESSO,
                                       UPPU.NOME AS USUARIOPAPELPROCESSO,
                                       PE.IDFILIAL,
									   BEM.MOTIVO AS MOTIVOPEDIDO
	                              FROM PVPEDIDOBLOQUEIOETAPA BE
	                              INNER JOIN PVPEDIDO PE ON PE.IDPVPEDIDO = BE.IDPVPEDIDO
	                              INNER JOIN PVPEDIDOITEM PEI ON PEI.IDPVPEDIDO = PE.IDPVPEDIDO
	                              LEFT JOIN REGRAETAPA RE ON RE.IDREGRAETAPA = BE.IDREGRAETAPA
	                              LEFT JOIN PVPEDIDOITEMBLOQUEIOETAPA IBE ON IBE.IDPVPEDIDOBLOQUEIOETAPA = BE.IDPVPEDIDOBLOQUEIOETAPA
	                              LEFT JOIN PVPEDIDOBLOQUEIOETAPAMOTIVO BEM ON BEM.IDPVPEDIDOBLOQUEIOETAPA = BE.IDPVPEDIDOBLOQUEIOETAPA
	                              LEFT JOIN REGRAETAPAPAPELPROCESSO REPA ON REPA.IDREGRAETAPA = BE.IDREGRAETAPA
	                              LEFT JOIN PAPELPROCESSO PA ON PA.IDPAPELPROCESSO = REPA.IDPAPELPROCESSO
	                              LEFT JOIN PAPELPROCESSOUSUARIO PPU ON PPU.IDPAPELPROCESSO = PA.IDPAPELPROCESSO AND PPU.IDFILIAL = PE.IDFILIAL
	                              LEFT JOIN USUARIO UPPU ON UPPU.IDUSUARIO = PPU.IDUSUARIO
                                  LEFT JOIN PVPEDIDOBLOQUEIOETAPAAPROVACAO BEA ON BEA.IDPVPEDIDOBLOQUEIOETAPA = BE.IDPVPEDIDOBLOQUEIOETAPA AND BEA.IDUSUARIO = UPPU.IDUSUARIO
	                              LEFT JOIN USUARIO U ON U.IDUSUARIO = BEA.IDUSUARIO

                                  WHERE COALESCE(BE.DATAHORA,COALESCE(PPU.DATAHORACADASTRO, DATE('2020-01-01'))) >= COALESCE(PPU.DATAHORACADASTRO, DATE('2020-01-01'))
	                              AND BE.IDPVPEDIDO = @IDPVPEDIDO 
                                  AND COALESCE(PPU.ATIVO,0) = 1
                                  "+FilialParaFiltro+ @"
                                  ORDER BY BEA.DATAHORA";
                // The name must match @IDPVPEDIDO in the query text.
                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                // Opened inside the using block, so the query object is disposed once the rows are
                // read into the list. Rows without an approval sort by the database's null
                // ordering.
                return oSQL.Open<ContainerBuscaPVPedidoInformacoesAprovacao>();
            }
        }
    }
}
