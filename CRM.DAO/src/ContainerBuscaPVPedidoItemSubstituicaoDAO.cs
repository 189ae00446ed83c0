/*
 * Lists sales orders that hold items in the ERP status marked for substitution with substitution
 * motive 3, for a grid of items to substitute. Each call copies a shared base query, appends
 * optional partner and product filters with bound parameters, then adds a required creator-user
 * filter and the ordering last. The async and sync methods build the same SQL and differ only in
 * how they open the query.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// <para>DAO com interface personalizada (sem regras de negócio, queries do 'Contexto.*' e métodos padrões do Confluent)</para>
    /// <para>ATENÇÃO: Não é obrigatório possuir apenas o <see cref="AbstractDAO{T}.TransactionDB"/> e o <see cref="DralaTraController"/>, mas garanta que será utilizado o construtor correspondente ao seu CONTEXTO</para>
    /// </summary>
    public class ContainerBuscaPVPedidoItemSubstituicaoDAO : AbstractDAO<ContainerBuscaPVPedidoItemSubstituicao>
    {
        /// <summary>
        /// Built once per DAO instance. The status text comes from a new PVPedidoSubstituicao and
        /// is compared with the upper-cased SITUACAOERP, so it must be upper case to match.
        /// DISTINCT yields one row per order even when several items qualify, since every selected
        /// column comes from the order or tables reached through it. The trailing space lets
        /// conditions be appended directly.
        /// </summary>
        private string _consultaGridSubstituicaoItens =
			$@" SELECT
	                            DISTINCT PED.IDPVPEDIDO
	                            , PED.CODIGO 
	                            , PAR.IDPARCEIRO
	                            , PAR.NOME AS PARCEIRO
	                            , PED.VALORTOTALLIQUIDO AS VALORTOTALLIQUIDOPEDIDO
	                            , PED.DATAMOVIMENTO
	                            , PED.SITUACAO
	                            , '' AS STATUSERP
	                            , 0 AS INTEGRADO
                                , PED.TROCA
	                            , PVMO.SIMBOLO AS SIMBOLOMOEDA
	                            , UND.DESCRICAO AS UNIDADEDEMEDIDATROCA
                            FROM
	                            PVPEDIDO PED
                                JOIN PVPEDIDOITEM ON PVPEDIDOITEM.IDPVPEDIDO = PED.IDPVPEDIDO
	                            JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = PED.IDPARCEIRO
                                JOIN PVCONFIGURADORTIPONEGOCIACAO PVCTN ON PVCTN.IDPVCONFIGURADORTIPONEGOCIACAO = PED.IDPVCONFIGURADORTIPONEGOCIACAO
                                JOIN PVMOEDA PVMO ON PVMO.IDPVMOEDA = PVCTN.IDPVMOEDA
                                LEFT JOIN PVCAMPANHATROCAPRODUTOAGRICOLAVALOR PVCTPAV ON PVCTPAV.IDPVCAMPANHATROCAPRODUTOAGRICOLAVALOR = PED.IDPVCAMPANHATROCAPRODUTOAGRICOLAVALOR
                                LEFT JOIN PVCAMPANHATROCAPRODUTOAGRICOLA PVCTA ON PVCTA.IDPVCAMPANHATROCAPRODUTOAGRICOLA = PVCTPAV.IDPVCAMPANHATROCAPRODUTOAGRICOLA
                                LEFT JOIN UNIDADEDEMEDIDA UND ON UND.IDUNIDADEDEMEDIDA = PVCTA.IDUNIDADEDEMEDIDA
                                WHERE UPPER(PVPEDIDOITEM.SITUACAOERP) = '{new PVPedidoSubstituicao().StatusParaSubstituicao}' AND PVPEDIDOITEM.IDPVPEDIDOITEMMOTIVOSUBSTITUICAO = 3 ";

        public ContainerBuscaPVPedidoItemSubstituicaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Busca uma lista de PVPedidoItemSubstituicao para a grid, async
        /// </summary>
        public async Task<List<ContainerBuscaPVPedidoItemSubstituicao>> GetListParaGridSubstituicaoItensAsync(ContainerBuscaPVPedidoItemSubstituicaoParam Parametros)
        {
            // Each call starts again from the base text, so filters added here never pile up
            // across calls.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = _consultaGridSubstituicaoItens;

                // Omitted when null, so all partners are listed.
                if (Parametros.IDParceiro != null)
                {
                    oSQL.SQL += " AND PED.IDPARCEIRO = @IDPARCEIRO";
                    oSQL.ParamByName["IDPARCEIRO"] = Parametros.IDParceiro.Value;
                }

                if (Parametros.IDProduto != null)
                {
                    // Checks any item of the order, not only the item that met the substitution
                    // condition. An order qualifies if one item has the product while another
                    // awaits substitution.
                    oSQL.SQL += " AND EXISTS(SELECT 1 FROM PVPEDIDOITEM WHERE PVPEDIDOITEM.IDPVPEDIDO = PED.IDPVPEDIDO AND PVPEDIDOITEM.IDPRODUTO = @IDPRODUTO)";
                    oSQL.ParamByName["IDPRODUTO"] = Parametros.IDProduto.Value;
                }

                // Always applied, with the IDs written into the text rather than bound. The list
                // must hold at least one ID, since an empty list yields "IN ()", and a null list
                // makes string.Join throw.
                oSQL.SQL += " AND PED.IDUSUARIOCADASTRO IN (" + string.Join(",", Parametros.ListIDUsuarioCadastro) + ")";
                // Must stay the last append; it needs no leading space only because the fragment
                // before it ends with ")".
                oSQL.SQL += "ORDER BY PED.DATAMOVIMENTO DESC";

                // Awaited inside the using block, so the query object is disposed only after the
                // rows are read.
                return await oSQL.OpenAsync<ContainerBuscaPVPedidoItemSubstituicao>();
            }
        }

        /// <summary>
        /// Busca uma lista de PVPedidoItemSubstituicao para a grid
        /// </summary>
        public List<ContainerBuscaPVPedidoItemSubstituicao> GetListParaGridSubstituicaoItens(ContainerBuscaPVPedidoItemSubstituicaoParam Parametros)
        {
            // Builds the same SQL as the async method, so any change to the filters must be made
            // in both.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = _consultaGridSubstituicaoItens;

                if (Parametros.IDParceiro != null)
                {
                    oSQL.SQL += " AND PED.IDPARCEIRO = @IDPARCEIRO";
                    oSQL.ParamByName["IDPARCEIRO"] = Parametros.IDParceiro.Value;
                }

                if (Parametros.IDProduto != null)
                {
                    oSQL.SQL += " AND EXISTS(SELECT 1 FROM PVPEDIDOITEM WHERE PVPEDIDOITEM.IDPVPEDIDO = PED.IDPVPEDIDO AND PVPEDIDOITEM.IDPRODUTO = @IDPRODUTO)";
                    oSQL.ParamByName["IDPRODUTO"] = Parametros.IDProduto.Value;
                }

                oSQL.SQL += " AND PED.IDUSUARIOCADASTRO IN (" + string.Join(",", Parametros.ListIDUsuarioCadastro) + ")";
                oSQL.SQL += "ORDER BY PED.DATAMOVIMENTO DESC";

                return oSQL.Open<ContainerBuscaPVPedidoItemSubstituicao>();
            }
        }
    }
}
