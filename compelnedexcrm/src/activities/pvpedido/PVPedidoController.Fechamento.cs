using System.Collections.Generic;
using System.Linq;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace com.pelnedex.crm.activities.pvpedido
{
    /// <summary>
    /// What holds an order back from being finalized: a message, and the conditions and items
    /// outside the predefined parameters.
    /// </summary>
    public class PVPedidoAlerta
    {
        public string Mensagem { get; set; }
        public List<string> CondicoesProblematicas { get; set; } = new List<string>();
        public List<PVPedidoItem> ItensProblematicos { get; set; } = new List<PVPedidoItem>();
    }

    /// <summary>A negotiation type related to the order's configurator.</summary>
    public class PVRelacionamentoTipoNegociacao
    {
        public long IDPVTipoNegociacao { get; set; }
    }

    /// <summary>The order's finalization checks and the edit data the header screen hands on.</summary>
    public partial class PVPedidoController
    {
        /// <summary>The negotiation types related to the order being edited (filled by the header screen).</summary>
        public static List<PVRelacionamentoTipoNegociacao> PVRelacionamentoTipoNegociacoes { get; set; } = new List<PVRelacionamentoTipoNegociacao>();

        /// <summary>The order being edited.</summary>
        public static PVPedido pvPedidoEdicao => pvPedido;

        /// <summary>The data of the order's current edit (the order itself).</summary>
        public PVPedido GetObterDadosDaAlteracao()
        {
            return pvPedido;
        }

        /// <summary>
        /// The order's alerts: the items whose discount passes their maximum discount or whose net
        /// unit value is below their minimum value, and installments below the minimum value.
        /// </summary>
        public static List<PVPedidoAlerta> GetAlertasByPedido()
        {
            var alertas = new List<PVPedidoAlerta>();

            var itens = (pvPedido.Itens ?? new List<PVPedidoItem>()).Where(x => !x.Excluido &&
                ((x.DescontoMaximoPercentual != null && (x.DescontoComercialPercentual ?? 0) > x.DescontoMaximoPercentual) ||
                 (x.ValorMinimoComAntecipacaoPostecipacao != null && x.ValorUnitarioLiquido < x.ValorMinimoComAntecipacaoPostecipacao))).ToList();
            if (itens.Count > 0)
            {
                alertas.Add(new PVPedidoAlerta
                {
                    Mensagem = "Itens fora dos parâmetros de preço e desconto: " + string.Join(", ", itens.Select(x => x.ProdutoEntidade?.ToString() ?? x.IDProduto.ToString())),
                    ItensProblematicos = itens
                });
            }

            if (pvPedido.Parcelas != null && pvPedido.Parcelas.Count > 0 && !pvPedido.ParcelasValorMinimoValidas)
            {
                alertas.Add(new PVPedidoAlerta
                {
                    Mensagem = "Parcelas abaixo do valor mínimo da condição de pagamento.",
                    CondicoesProblematicas = new List<string> { pvPedido.PVCondicaoPagamentoEntidade?.Descricao ?? "Condição de pagamento" }
                });
            }

            return alertas;
        }

        /// <summary>
        /// The situation the order takes when finalized: blocked (awaiting approval) while any
        /// condition or item is outside the parameters; else the one it has.
        /// </summary>
        public static PVPedidoSituacao GetSituacaoPedido()
        {
            return GetAlertasByPedido().Any(a => a.CondicoesProblematicas.Count > 0 || a.ItensProblematicos.Count > 0)
                ? PVPedidoSituacao.Bloqueado
                : pvPedido.Situacao;
        }
    }
}
