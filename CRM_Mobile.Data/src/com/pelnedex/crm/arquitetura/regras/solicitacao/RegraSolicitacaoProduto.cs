/*
 * Rules for the products of a request: validating the manufacture date, refusing to remove the
 * last product, and the stepper logic that lowers or raises a product quantity by 1.
 */
using System;
using System.Threading.Tasks;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.solicitacaoproduto;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.solicitacaoproduto;
using CRM_Mobile.Domain;


namespace com.pelnedex.crm.arquitetura.regras.solicitacao
{
    public class RegraSolicitacaoProduto
    {
        /// <summary>
        /// A missing manufacture date passes. Only the date part is compared, so today passes and
        /// tomorrow fails.
        /// </summary>
        public static bool ValidarSolicitacaoProduto(SolicitacaoProduto solicitacaoProduto)
        {
            if (solicitacaoProduto.DataFabricacao.HasValue)
            {
                if (solicitacaoProduto.DataFabricacao.Value.Date > Contexto.Instance.DataHoraAtual.Date)
                {
                    DCUtils.MostraMensagem("TRDZ_MSG_Solicitacao_DataFabricacaoNaoPodeSerMaiorQueDataAtual", DCMessagePosition.CENTER);
                    return false;
                }
            }
            return true;
        }

        public static async Task<bool> ExcluirSolicitacaoProduto(long IDSolicitacaoProduto)
        {
            // Counts the products of the shared RegraSolicitacao.solicitacao, which must be set.
            // Exactly one product blocks removal, so a request keeps at least one. Any other
            // count, including zero, goes on to remove.
            int qtdeProdutos = await SolicitacaoProdutoRepository.Instance.GetQuantidadeProdutosNaSolicitacaoAsync(RegraSolicitacao.solicitacao.IDSolicitacao);
            if (qtdeProdutos == 1)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Solicitacao_SolicitacaoRequerPeloMenosUmProduto", DCMessagePosition.CENTER);
                return false;
            }
            // A failed removal returns false without showing a message.
            if (!SolicitacaoProdutoRepository.Instance.Remover(IDSolicitacaoProduto))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lowers the quantity by 1 but never below 1: 3 gives 2, 1 gives 0 and so returns 1, and
        /// null returns 1. With no product selected, a message is shown and the value is returned
        /// unchanged (null becomes 0).
        /// </summary>
        public static decimal MenosQuantidade(Produto produto, decimal? quantidade)
        {
            int casas = 1;

            if (produto == null)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_SelecioneUmProduto", DCMessagePosition.CENTER);
                return quantidade ?? 0;
            }

            if (!quantidade.HasValue)
                return 1;

            quantidade -= casas;

            if (quantidade <= 0)
                return 1;

            return quantidade ?? 0;
        }

        /// <summary>
        /// Raises the quantity by 1, for example 2.5 gives 3.5. A null, zero or negative quantity
        /// jumps straight to 1. With no product, the value is returned unchanged after a message.
        /// </summary>
        public static decimal MaisQuantidade(Produto produto, decimal? quantidade)
        {
            int casas = 1;

            if (produto == null)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_SelecioneUmProduto", DCMessagePosition.CENTER);
                return quantidade ?? 0;
            }

            // A product whose quantidadeFracao is null or 0 can't be raised; the quantity comes
            // back unchanged.
            if ((produto.quantidadeFracao ?? 0) == 0)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Pedido_ProdutoSelecionadoNaoPossuiQuantidadeFracao", DCMessagePosition.CENTER);
                return quantidade ?? 0;
            }

            if ((quantidade ?? 0) <= 0)
                return 1;

            quantidade += casas;

            return quantidade ?? 0;
        }
    }
}
