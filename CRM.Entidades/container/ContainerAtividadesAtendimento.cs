namespace CRM.Entidades.container
{
    public class ContainerAtividadesAtendimento
    {
        public long? IDAtendimento { get; set; }
        public long? IDPrePlantio { get; set; }
        public long? IDPlantio { get; set; }
        public long? IDVistoria { get; set; }
        public long? IDOcorrenciaIdentificada { get; set; }
        public long? IDRecomendacao { get; set; }
        public long? IDColheita { get; set; }
        public long? IDServicoAtendimento { get; set; }
        public long? IDInsumoAplicado { get; set; }
    }
}
