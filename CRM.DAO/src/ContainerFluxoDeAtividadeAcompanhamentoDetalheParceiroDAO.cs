/*
 * Reads detail data about a single partner for an activity-flow follow-up, filling the same
 * container type from three separate queries: registration and contact data, segmentation data,
 * and the input plan for one harvest. Each method opens its own query through the shared context
 * helper on this DAO's transaction, binds the ids as parameters and returns the first row, or the
 * default when no row matches. The methods share no state besides the transaction and can be
 * called in any order. Each result carries only the columns its own query selects, so a caller
 * wanting all three views must combine the returned objects itself.
 */
using System;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    public class ContainerFluxoDeAtividadeAcompanhamentoDetalheParceiroDAO : AbstractDAO<ContainerFluxoDeAtividadeAcompanhamentoDetalheParceiro>
    {
        /// <summary>
        /// Both arguments are optional and are passed unchanged to AbstractDAO, which supplies
        /// TransactionDB and the context used by the queries below.
        /// </summary>
        public ContainerFluxoDeAtividadeAcompanhamentoDetalheParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<ContainerFluxoDeAtividadeAcompanhamentoDetalheParceiro> GetDadosParceiroFluxo(long IDParceiro)
        {
            // The query object is disposed when the block ends, after the awaited read has
            // finished.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The LEFT JOINs keep the partner even without a person, complement, default
                // location or contact row; those columns then come back empty. A partner with
                // several CONTATO rows produces several rows, and with no ORDER BY it is not fixed
                // which one is returned.
                oSQL.SQL = @"SELECT   P.IDPARCEIRO,
                                       P.DATACADASTRO,
                                       P.DATAULTIMAATUALIZACAO,
                                       L.TELEFONE,
                                       PFC.CELULAR,
                                       P.EMAIL, 
                                       L.ENDERECO,
                                       C.NOME AS NOMECONTATO
                                   FROM	
                                       PARCEIRO P
                                       LEFT JOIN PESSOAFISICA PF ON PF.IDPESSOAFISICA = P.IDPARCEIRO
                                       LEFT JOIN PESSOAFISICACOMPLEMENTAR PFC ON PFC.IDPESSOAFISICA = PF.IDPESSOAFISICA
                                       LEFT JOIN LOCAL L ON L.IDLOCAL = P.IDLOCALPADRAO
                                       LEFT JOIN CONTATO C ON C.IDPARCEIRO = P.IDPARCEIRO
                                  WHERE P.IDPARCEIRO = @IDPARCEIRO ";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                // Only the first row is mapped; any further rows for the same partner are ignored.
                return await oSQL.OpenFirstOrDefaultAsync<ContainerFluxoDeAtividadeAcompanhamentoDetalheParceiro>();
            }
        }

        public async Task<ContainerFluxoDeAtividadeAcompanhamentoDetalheParceiro> GetDadosParceiroFluxoSegmentacao(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The query starts from SEGMENTACAO2, so a partner with no segmentation row gives
                // no result even when it exists in PARCEIRO. A partner with several types in
                // PARCEIROTIPOPARCEIRO yields one row per type, and only the first is returned.
                oSQL.SQL = @"SELECT PP.DESCRICAO AS PERFILPOTENCIAL,
                                     TP.DESCRICAO AS TIPO,
                                     CC.DESCRICAO AS COMPORTAMENTOCOMPRA,
                                     S.VISITAS AS VISITASPERIODO,
                                     S.IDPARCEIRO,
                                     P.NOME
                                FROM SEGMENTACAO2 S
                                LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = S.IDPARCEIRO
                                LEFT JOIN PERFILPOTENCIALECONOMICO PP ON PP.IDPERFILPOTENCIALECONOMICO = S.IDPERFILPOTENCIALECONOMICO
                                LEFT JOIN PERFILCOMPORTAMENTOCOMPRAS CC ON CC.IDPERFILCOMPORTAMENTOCOMPRAS = S.IDPERFILCOMPORTAMENTOCOMPRAS
                                LEFT JOIN PARCEIROTIPOPARCEIRO PT ON PT.IDPARCEIRO = S.IDPARCEIRO
                                LEFT JOIN TIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = PT.IDTIPOPARCEIRO
                                WHERE S.IDPARCEIRO = @IDPARCEIRO ";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenFirstOrDefaultAsync<ContainerFluxoDeAtividadeAcompanhamentoDetalheParceiro>();
            }
        }

        public async Task<ContainerFluxoDeAtividadeAcompanhamentoDetalheParceiro> GetDadosParceiroFluxoPlanoSafra(long IDParceiro, long IDSafra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The INNER JOIN to NIVELTECNOLOGICO drops plan rows without a technological
                // level, so such a plan returns nothing. PRODUTIVIDADEPREVISTA is returned under
                // the alias PRODUCAOPREVISTA.
                oSQL.SQL = @"SELECT PI.IDPARCEIRO,
	                                 NT.DESCRICAO AS NIVELTECNOLOGICO,
	                                 PI.AREA,
	                                 PI.PRODUTIVIDADEPREVISTA AS PRODUCAOPREVISTA,
	                                 PI.POTENCIALDECOMPRA,
	                                 PI.POTENCIALDECOMPRATOTAL	
                                FROM PLANODEINSUMO PI 
                                INNER JOIN NIVELTECNOLOGICO NT ON NT.IDNIVELTECNOLOGICO = PI.IDNIVELTECNOLOGICO
                                WHERE PI.IDPARCEIRO = @IDPARCEIRO
                                  AND PI.IDSAFRA = @IDSAFRA ";

                // Both the partner and the harvest must match; the same partner in another harvest
                // gives no row.
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDSAFRA"] = IDSafra;

                return await oSQL.OpenFirstOrDefaultAsync<ContainerFluxoDeAtividadeAcompanhamentoDetalheParceiro>();
            }
        }
    }
}
