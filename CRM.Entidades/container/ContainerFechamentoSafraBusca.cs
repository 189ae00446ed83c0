namespace CRM.Entidades.container
{
    public class ContainerFechamentoSafraBusca
    {
        public long? IDSafra { get; set; }
        public long? IdParceiro { get; set; }
    }
}
