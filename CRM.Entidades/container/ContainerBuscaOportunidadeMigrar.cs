namespace CRM.Entidades.container
{
    public class ContainerBuscaOportunidadeMigrar
    {
    }
}
