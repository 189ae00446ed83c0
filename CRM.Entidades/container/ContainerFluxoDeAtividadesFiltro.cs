namespace CRM.Entidades.container
{
    public class ContainerFluxoDeAtividadesFiltro
    {
    }
}
