namespace CRM.Entidades.container
{
    public class ContainerPrevisaoDeVendasHistoricoConsulta
    {
    }
}
