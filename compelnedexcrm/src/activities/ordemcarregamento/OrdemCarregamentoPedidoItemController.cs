/*
 * Keeps one OrdemCarregamentoPedidoItem in static state that all callers share.
 */
using com.pelnedex.crm.activities.ordemcarregamento;

namespace com.pelnedex.crm.activities.ordemcarregamento
{
    public static class OrdemCarregamentoPedidoItemController
    {
        /// <summary>
        /// Starts null until assigned, and each caller sees the latest assignment.
        /// </summary>
        public static CRM.Entidades.entidades.OrdemCarregamentoPedidoItem OrdemCarregamentoPedidoItem { get; set; }
    }
}
