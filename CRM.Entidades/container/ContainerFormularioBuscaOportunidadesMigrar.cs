namespace CRM.Entidades.container
{
    public class ContainerFormularioBuscaOportunidadesMigrar
    {
    }
}
