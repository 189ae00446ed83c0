/*
 * Reports whether a payment condition and price table pair count as a campaign by passing both ids
 * to the item repository.
 */
using com.pelnedex.crm.arquitetura.repository.pedidovenda;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.regras.pedidovenda
{
    public class RegraPedidoVendaCampanha
    {
        public static bool IsCampanha(long idCondicaoDePagamento, long idTabelaDePreco)
        {
            return ItemPedidoVendaRepository.Instance.IsCampanha(idCondicaoDePagamento, idTabelaDePreco);
        }
    }
}
