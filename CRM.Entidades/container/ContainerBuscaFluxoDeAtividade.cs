namespace CRM.Entidades.container
{
    public class ContainerBuscaFluxoDeAtividade
    {
    }
}
