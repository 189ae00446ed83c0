/*
 * Keeps one OrdemCarregamentoPedido in a static property, so every caller reads the last value
 * set.
 */
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.ordemcarregamento
{
    public static class OrdemCarregamentoPedidoController
    {
        public static OrdemCarregamentoPedido OrdemCarregamentoPedido { get; set; }
    }
}
