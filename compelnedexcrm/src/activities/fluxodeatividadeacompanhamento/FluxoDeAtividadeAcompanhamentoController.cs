using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.fluxodeatividadeacompanhamento
{
    /// <summary>
    /// Static holder shared by the activity-flow follow-up screens and the screens they open
    /// (planting, harvest, inspection, recommendation): the flow being followed, and whether the
    /// record being entered is a loose entry that must be linked to that flow when saved.
    /// </summary>
    public class FluxoDeAtividadeAcompanhamentoController
    {
        public static FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento { get; set; }
        public static bool LancamentoAvulsoParaOFluxo { get; set; }
    }
}
