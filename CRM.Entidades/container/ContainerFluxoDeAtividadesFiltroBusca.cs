namespace CRM.Entidades.container
{
    public class ContainerFluxoDeAtividadesFiltroBusca
    {
        public string SITUACAOINT { get; set; }
        public long? IDFLUXODEATIVIDADE { get; set; }
        public string FLUXODEATIVIDADEDESCRICAO { get; set; }
        public long? IDPARCEIRO { get; set; }
        public string PARCEIRODESCRICAO { get; set; }
        public long? IDPROPRIEDADE { get; set; }
        public string PROPRIEDADEDESCRICAO { get; set; }
        public long? IDSAFRA { get; set; }
        public string SAFRADESCRICAO { get; set; }
    }
}
