namespace CRM.Entidades.container
{
    public class ContainerBuscaVinculoLocais
    {
    }
}
