namespace CRM.Entidades.container
{
    public class ContainerEntidadeAtividadesEmail
    {
        public long IDAtividade { get; set; }
        public long IDAtendimento { get; set; }
        public long IDSafra { get; set; }
        public long? IDTalhaoFisico { get; set; }
        public long IDVinculoImobiliario { get; set; }
    }
}
