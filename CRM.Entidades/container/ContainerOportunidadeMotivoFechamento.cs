namespace CRM.Entidades.container
{
    public class ContainerOportunidadeMotivoFechamento
    {
    }
}
