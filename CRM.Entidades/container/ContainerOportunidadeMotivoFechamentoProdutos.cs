namespace CRM.Entidades.container
{
    public class ContainerOportunidadeMotivoFechamentoProdutos
    {
    }
}
