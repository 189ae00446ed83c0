namespace CRM.Entidades.container
{
    public class ContainerOportunidadeMotivoFechamentoCabecalho
    {
    }
}
