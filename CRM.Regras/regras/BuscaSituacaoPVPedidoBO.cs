using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The situation of a sales order while the user keys it: an order still in the user's hands
    /// (new, open or in correction) is Novo until it has its branch, then Aberto; one sent back for
    /// correction stays EmCorrecao. Orders already sent, approved or closed keep theirs. The items
    /// follow the order's situation.
    /// </summary>
    public class BuscaSituacaoPVPedidoBO
    {
        private static readonly HashSet<PVPedidoSituacao> SituacoesEmDigitacao = new HashSet<PVPedidoSituacao>
        {
            PVPedidoSituacao.Novo, PVPedidoSituacao.Aberto, PVPedidoSituacao.EmCorrecao
        };

        /// <summary>
        /// Recomputes PVPedido.Situacao (and SituacaoEmAberto/SituacaoEmCorrecao) after the change
        /// named by Origem; the order's items, and PVPedidoItem when given, take the order's situation.
        /// </summary>
        public Task AtualizaSituacaoPedidoAsync(PVPedido PVPedido, BuscaSituacaoPedidoAcaoOrigem Origem, PVPedidoItem PVPedidoItem = null)
        {
            AtualizaSituacaoPedido(PVPedido, Origem, PVPedidoItem);
            return Task.CompletedTask;
        }

        /// <inheritdoc cref="AtualizaSituacaoPedidoAsync"/>
        public void AtualizaSituacaoPedido(PVPedido PVPedido, BuscaSituacaoPedidoAcaoOrigem Origem, PVPedidoItem PVPedidoItem = null)
        {
            if (PVPedido == null || !SituacoesEmDigitacao.Contains(PVPedido.Situacao))
                return;

            if (PVPedido.Situacao == PVPedidoSituacao.EmCorrecao || PVPedido.SituacaoEmCorrecao)
                PVPedido.Situacao = PVPedidoSituacao.EmCorrecao;
            else
                PVPedido.Situacao = PVPedido.IDFilial > 0 ? PVPedidoSituacao.Aberto : PVPedidoSituacao.Novo;

            PVPedido.SituacaoEmCorrecao = PVPedido.Situacao == PVPedidoSituacao.EmCorrecao;
            PVPedido.SituacaoEmAberto = PVPedido.Situacao != PVPedidoSituacao.EmCorrecao;

            foreach (var Item in PVPedido.Itens ?? new List<PVPedidoItem>())
                Item.Situacao = PVPedido.Situacao;
            if (PVPedidoItem != null)
                PVPedidoItem.Situacao = PVPedido.Situacao;
        }
    }
}
