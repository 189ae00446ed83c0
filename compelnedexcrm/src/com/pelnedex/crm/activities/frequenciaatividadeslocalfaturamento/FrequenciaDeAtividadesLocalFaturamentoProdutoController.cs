/*
 * Static holder for the billing-location record currently being edited, readable from any screen.
 */
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.frequenciaatividadeslocalfaturamento
{
    public static class FrequenciaDeAtividadesLocalFaturamentoProdutoController
    {
        public static FrequenciaDeAtividadesLocalFaturamentoProduto FrequenciaDeAtividadesLocalFaturamentoProduto { get; set; }

    }
}
