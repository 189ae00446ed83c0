namespace CRM.Entidades.entidades
{
    /// <summary>
    /// An exchange campaign taken part in by an offer campaign.
    /// </summary>
    public class PVCampanhaOfertaTroca
    {
        public long IDPVCampanhaOferta { get; set; }
        public long IDPVCampanhaTroca { get; set; }
        public PVCampanhaTroca PVCampanhaTroca { get; set; }
    }
}
