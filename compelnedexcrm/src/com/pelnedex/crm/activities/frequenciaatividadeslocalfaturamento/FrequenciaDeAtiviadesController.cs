using CRM.Entidades.entidades;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.frequenciaatividadeslocalfaturamento
{
    /// <summary>
    /// Shared static holder for the FrequenciaDeAtividades record being edited, so the activity-frequency screens work
    /// on the same instance (as FrequenciaDeAtividadesLocalFaturamentoProdutoController does).
    /// </summary>
    public static class FrequenciaDeAtiviadesController
    {
        public static FrequenciaDeAtividades FrequenciaDeAtividades { get; set; }
    }
}
