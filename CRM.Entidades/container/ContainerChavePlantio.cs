namespace CRM.Entidades.container
{
    public class ContainerChavePlantio
    {
        public long? IdParceiro { get; set; }
        public long? IdSafra { get; set; }
        public long? IdPropriedade { get; set; }
        public long? IdTalhaoFisico { get; set; }
        public long? IdVariedade { get; set; }
    }
}
